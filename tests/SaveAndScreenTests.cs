/*
 * Runs the game inside the GameHost test harness and checks saving and loading, the screen
 * manager's popups and error handling, the splash timing, and the background and level-win
 * screens. Settings.s and the SaveData fields are static and shared by every test, so tests reset
 * them before use and in cleanup. Private SaveData fields are set through reflection, and private
 * screen fields are read the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace SelvaLix.Tests
{
    public class SaveAndScreenTests
    {
        /// <summary>
        /// Finishes the Begin/End device selector and container calls at once for player one and
        /// returns the container with the given name.
        /// </summary>
        static StorageContainer OpenContainer(string name)
        {
            StorageDevice device = StorageDevice.EndShowSelector(StorageDevice.BeginShowSelector(PlayerIndex.One, null, null));
            return device.EndOpenContainer(device.BeginOpenContainer(name, null, null));
        }

        /// <summary>
        /// Sets a private static field of SaveData by name; a misspelt name makes GetField return
        /// null and the call throw.
        /// </summary>
        static void SetSaveField(string name, object value)
        {
            typeof(SaveData).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        [Fact]
        public void TheGameStartsWithTheDefaultSettingsAndSaveDataRoundTrips()
        {
            // Forces GameHost's static constructor to run before XDG_DATA_HOME is read to build
            // the save path; if the variable is unset, the path becomes relative.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GameHost).TypeHandle);
            string save = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME") ?? "", "SavedGames", "Hatland", "Hatland.sav");
            if (File.Exists(save))
                File.Delete(save);
            // An empty struct, so the asserts below can only pass if the host start fills in the
            // defaults from a missing save file.
            Settings.s = new SettingsStruct();
            using (GameHost host = new GameHost())
            {
                Assert.True(Settings.s.isFramerateIndependant);
                Assert.Equal(1f, Settings.s.volume);
                Assert.Equal(0.82f, Settings.s.SCREENSTRETCH_ZOOM);

                SaveData.points = 0;
                SaveData.unlockedLevelTypes = new List<string> { "Forest" };
                SaveData.highScores = new List<ScoreResult> { new ScoreResult { name = "A", distance = 12.5f, distancePoints = 40, time = new DateTime(2026, 1, 2) } };
                // The reload below expects 500 points and "All" after "Forest", though points were
                // set to 0 here, so the saved values come from this call.
                SaveData.unlockAll();
                Settings.s.DorteroControls = true;
                Settings.s.volume = 0.25f;
                // Writes settings and save data together; the save file must exist afterwards.
                SaveData.CommitChanges(host.Screens);
                Assert.True(File.Exists(save));
            }

            // As at a new start: nothing held in memory, the container opened again.
            SetSaveField("storageContainer", null);
            // Cleared so the values checked in the second host can only have come from the file.
            SaveData.points = 0;
            SaveData.unlockedLevelTypes = new List<string>();
            SaveData.highScores = new List<ScoreResult>();
            Settings.s = new SettingsStruct();
            using (GameHost host = new GameHost())
            {
                Assert.Equal(500, SaveData.points);
                Assert.Equal(new[] { "Forest", "All" }, SaveData.unlockedLevelTypes);
                // Assert.Single fails unless exactly one score was read back, and returns that
                // score.
                ScoreResult score = Assert.Single(SaveData.highScores);
                Assert.Equal(12.5f, score.distance);
                Assert.Equal(40, score.distancePoints);
                Assert.True(Settings.s.DorteroControls);
                Assert.Equal(0.25f, Settings.s.volume);
            }
            // Later games start from the defaults again.
            File.Delete(save);
            // Leaves Settings.s set to a fresh struct built by the bool constructor for the tests
            // that follow.
            Settings.s = new SettingsStruct(true);
        }

        [Fact]
        public void AMissingSaveFileGivesDefaultSettingsAndNoContainerTurnsSavingOff()
        {
            using (GameHost host = new GameHost())
            {
                Settings.s = new SettingsStruct();
                SaveData.points = 7;
                // A container with no save file leaves the points at 7 but still applies the
                // default settings.
                SaveData.LoadData(OpenContainer("Empty"));
                Assert.True(Settings.s.isFramerateIndependant);
                Assert.Equal(7, SaveData.points);

                try
                {
                    // A null container leads the host, on its next step, to show a message box
                    // warning that progress will not be kept.
                    SaveData.LoadData((StorageContainer)null);
                    host.Step();
                    Assert.IsType<MessageBoxScreen>(host.Top);
                    Assert.Contains("Progress will not", (string)typeof(MessageBoxScreen).GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Top));

                    SaveData.points = 9;
                    // Once saving is off, loading through the screens leaves the in-memory points
                    // unchanged at 9.
                    SaveData.LoadData(host.Screens);
                    Assert.Equal(9, SaveData.points);
                }
                finally
                {
                    // Restored in finally because these statics would otherwise turn saving off
                    // for later tests.
                    SetSaveField("notSaving", false);
                    SetSaveField("storageContainer", null);
                }
            }
        }

        /// <summary>
        /// Its Draw throws a 120-character message: 60 x, a newline, then 59 y.
        /// </summary>
        class BrokenScreen : GameScreen
        {
            public override void Draw(GameTime gameTime)
            {
                throw new InvalidOperationException(new string('x', 60) + "\n" + new string('y', 59));
            }
        }

        /// <summary>
        /// Marked as a popup so it stays above BrokenScreen; it counts its draws.
        /// </summary>
        class CountingPopup : GameScreen
        {
            public int draws;

            public CountingPopup()
            {
                IsPopup = true;
            }

            public override void Draw(GameTime gameTime)
            {
                draws++;
            }
        }

        [Fact]
        public void PopupsShowAMessageAndAScreenThatFailsToDrawIsReplacedByOne()
        {
            using (GameHost host = new GameHost())
            {
                host.Screens.ShowPopup("Hello");
                // Escape closes the popup, and the PressStartScreen is on top again.
                host.Step(20);
                host.Press(Keys.Escape);
                host.Step(20);
                Assert.IsType<PressStartScreen>(host.Top);

                BrokenScreen broken = new BrokenScreen();
                CountingPopup above = new CountingPopup();
                host.Screens.AddScreen(broken, null);
                host.Screens.AddScreen(above, null);
                // One frame: the throwing draw removes the broken screen and puts an error message
                // box on top.
                host.Step();
                Assert.DoesNotContain(broken, host.Screens.GetScreens());
                // The screen above it is still drawn in the same frame.
                Assert.Equal(1, above.draws);
                string message = (string)typeof(MessageBoxScreen).GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Top);
                Assert.StartsWith("A Critical Error Occured!\n\n ", message);

                // The 120 input characters give lines of 51, 51 and 18, with the middle line being
                // 9 x, a space and 41 y. So the input newline became a space, and a break came
                // after every 51 characters.
                string clipped = host.Screens.clipStringForMessageBox(new string('x', 60) + "\n" + new string('y', 59));
                Assert.Equal(new[] { 51, 51, 18 }, clipped.Split('\n').Select(l => l.Length));
                Assert.Equal(new string('x', 9) + " " + new string('y', 41), clipped.Split('\n')[1]);
            }
        }

        [Fact]
        public void TheSplashHoldsTwoSecondsAfterFadingInAndAnyKeySkipsIt()
        {
            using (GameHost host = new GameHost())
            {
                SplashScreen splash = new SplashScreen();
                host.Screens.AddScreen(splash, null);
                // After 140 steps the fade-in is over. The splash is still up 115 steps later and
                // is exiting by 125, which brackets the hold.
                host.Step(140);
                Assert.Equal(ScreenState.Active, splash.ScreenState);
                host.Step(115);
                Assert.False(splash.IsExiting);
                host.Step(10);
                Assert.True(splash.IsExiting);
                host.Step(50);
                Assert.DoesNotContain(splash, host.Screens.GetScreens());

                splash = new SplashScreen();
                host.Screens.AddScreen(splash, null);
                host.Step(10);
                // Holding an arbitrary key for one step is enough to start the exit.
                host.Hold(1, Keys.K);
                Assert.True(splash.IsExiting);
            }
        }

        [Fact]
        public void TheBackgroundAndLevelWinScreensOpenDrawAndLeave()
        {
            using (GameHost host = new GameHost())
            {
                BackgroundScreen background = new BackgroundScreen();
                host.Screens.AddScreen(background, null);
                host.Step(60);
                // The last argument is a precision, so the rotation after 60 steps must equal 0.12
                // to two decimal places.
                Assert.Equal(0.12f, (float)typeof(BackgroundScreen).GetField("imageRotation", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(background), 2);
                background.ExitScreen();
                host.Step(30);
                Assert.DoesNotContain(background, host.Screens.GetScreens());

                LevelWinScreen win = new LevelWinScreen();
                host.Screens.AddScreen(win, PlayerIndex.One);
                host.Step(40);
                // On a fresh win screen, Enter picks the first entry and the screen closes.
                host.Press(Keys.Enter);
                host.Step(40);
                Assert.DoesNotContain(win, host.Screens.GetScreens());

                win = new LevelWinScreen();
                host.Screens.AddScreen(win, PlayerIndex.One);
                host.Step(40);
                // The second entry opens a confirmation box; confirming it leaves a TileMenuScreen
                // as the only screen.
                host.Press(Keys.Down);
                host.Press(Keys.Enter);
                host.Step(20);
                Assert.IsType<MessageBoxScreen>(host.Top);
                host.Press(Keys.Enter);
                host.Step(40);
                Assert.IsType<TileMenuScreen>(Assert.Single(host.Screens.GetScreens()));
            }
        }
    }
}
