using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelvaLix.Tests
{
    /// <summary>
    /// A real Game1 under the test's display, started as Program.Main starts it and then stepped
    /// frame by frame with keys held through MonoGame's own keyboard state.
    /// </summary>
    public sealed class GameHost : IDisposable
    {
        static List<Keys> heldKeys
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        public readonly Game1 Game;
        public readonly ScreenManager Screens;
        TimeSpan total;

        static GameHost()
        {
            // Save data goes to a folder of the test run's own, not the user's.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "shooter-tests-" + Environment.ProcessId));
        }

        public GameHost(string levelPath = null)
        {
            Game = new Game1(levelPath);
            Game.RunOneFrame();
            heldKeys.Clear();
            Screens = Game.Components.OfType<ScreenManager>().Single();
        }

        public GameScreen Top
        {
            get { return Screens.GetScreens().Last(); }
        }

        public T Find<T>() where T : GameScreen
        {
            return Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// Steps until the level that is loading is the top screen.
        /// </summary>
        public Level WaitForLevel()
        {
            for (int i = 0; i < 60 && !(Top is Level); i++)
                Step();
            return Assert.IsType<Level>(Top);
        }

        /// <summary>
        /// Runs frames of 1/60 s with the given keys held, then one frame with none.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Hold(1, keys);
            Step(1);
        }

        public void Hold(int frames, params Keys[] keys)
        {
            heldKeys.Clear();
            heldKeys.AddRange(keys);
            Step(frames);
            heldKeys.Clear();
        }

        public void Step(int frames = 1, double seconds = 1 / 60.0)
        {
            for (int i = 0; i < frames; i++)
            {
                TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
                total += elapsed;
                GameTime gameTime = new GameTime(total, elapsed);
                Screens.Update(gameTime);
                Screens.Draw(gameTime);
            }
        }

        public bool AskedToExit
        {
            get { return (bool)typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        public void Dispose()
        {
            heldKeys.Clear();
            Game.Dispose();
        }
    }
}
