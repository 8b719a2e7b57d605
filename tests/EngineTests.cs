/*
 * Exercises screen transitions, press detection, the message box, TextureBank retain counts and
 * InputMapping, using either a running GameHost or bare objects. Hosted checks step frames of 1/60
 * s by default, so each expected screen state follows from a frame count set against the
 * transition times. Each Fact creates and disposes its own host.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SelvaLix.Tests
{
    public class EngineTests
    {
        class TestScreen : GameScreen
        {
            public TestScreen(double on, double off)
            {
                TransitionOnTime = TimeSpan.FromSeconds(on);
                TransitionOffTime = TimeSpan.FromSeconds(off);
            }
        }

        [Fact]
        public void ScreensTransitionOnHideWhenCoveredAndLeaveOnceOff()
        {
            using (GameHost host = new GameHost())
            {
                TestScreen screen = new TestScreen(0.5, 0.25);
                host.Screens.AddScreen(screen, null);
                // 15 frames of 1/60 s against a 0.5 s on time move TransitionPosition from 1 to
                // 0.5, so alpha is about 127 while the screen is still transitioning on.
                host.Step(15);
                Assert.Equal(ScreenState.TransitionOn, screen.ScreenState);
                Assert.InRange(screen.TransitionAlpha, 120, 135);
                // 31 frames in all exceed the 30 that 0.5 s needs, so the position is clamped to
                // 0: the screen is Active with alpha 255.
                host.Step(16);
                Assert.Equal(ScreenState.Active, screen.ScreenState);
                Assert.Equal(255, screen.TransitionAlpha);

                // With zero times, each transition step is a full jump, and ExitScreen removes the
                // screen at once.
                TestScreen cover = new TestScreen(0, 0);
                host.Screens.AddScreen(cover, null);
                // Covered, the screen goes off over 0.25 s, which is 15 frames; 20 frames are
                // enough to reach Hidden.
                host.Step(20);
                Assert.Equal(ScreenState.Hidden, screen.ScreenState);

                cover.ExitScreen();
                Assert.DoesNotContain(cover, host.Screens.GetScreens());
                // 40 frames are more than the 30 needed to come fully back on from position 1.
                host.Step(40);
                Assert.Equal(ScreenState.Active, screen.ScreenState);

                screen.ExitScreen();
                // 10 frames cover two thirds of the 0.25 s off time, so the exiting screen is
                // still listed. The next 10 frames finish the transition, and the screen is
                // removed.
                host.Step(10);
                Assert.True(screen.IsExiting);
                Assert.Contains(screen, host.Screens.GetScreens());
                host.Step(10);
                Assert.DoesNotContain(screen, host.Screens.GetScreens());
            }
        }

        [Fact]
        public void APressIsDownNowAndUpInTheLastFrame()
        {
            // A fresh InputState has default last states, so any key or button set in a current
            // slot counts as a press.
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Space);
            // B is down on pad Two only. A cancel search with no player reports Two, while a
            // cancel for player One finds nothing.
            input.CurrentGamePadStates[1] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.B);
            PlayerIndex who;

            Assert.True(input.keyPressed(Keys.Space, PlayerIndex.One));
            Assert.False(input.keyPressed(Keys.Space, PlayerIndex.Two));
            // Space is set only in slot 0, so a select with no player succeeds through player One.
            Assert.True(input.IsMenuSelect(null, out who));
            Assert.True(input.IsMenuCancel(null, out who));
            Assert.Equal(PlayerIndex.Two, who);
            Assert.False(input.IsMenuCancel(PlayerIndex.One, out who));

            // Copying current into last makes the same Space a held key, which is no longer a
            // press.
            input.LastKeyboardStates[0] = input.CurrentKeyboardStates[0];
            Assert.False(input.keyPressed(Keys.Space, PlayerIndex.One));
        }

        [Fact]
        public void MessageBoxRaisesAcceptedOrCancelledAndLeaves()
        {
            using (GameHost host = new GameHost())
            {
                // Enter is expected to select and Escape to cancel; each pass adds a new box for
                // player One.
                foreach (Keys key in new[] { Keys.Enter, Keys.Escape })
                {
                    MessageBoxScreen box = new MessageBoxScreen("Sure?");
                    string raised = "";
                    box.Accepted += (s, e) => raised += "accepted";
                    box.Cancelled += (s, e) => raised += "cancelled";
                    host.Screens.AddScreen(box, PlayerIndex.One);
                    // 20 frames are more than the 12 that the 0.2 s on time takes, so the box has
                    // fully transitioned on.
                    host.Step(20);

                    // Press holds the key for one frame and then steps one clear frame, giving a
                    // single press. The 20 frames after it outlast the 0.2 s off time.
                    host.Press(key);
                    host.Step(20);

                    Assert.Equal(key == Keys.Enter ? "accepted" : "cancelled", raised);
                    Assert.DoesNotContain(box, host.Screens.GetScreens());
                    Assert.IsType<PressStartScreen>(host.Top);
                }
            }
        }

        [Fact]
        public void TextureBankCountsRetainsPerPathAndLeavesTheContentCacheWhole()
        {
            using (GameHost host = new GameHost())
            {
                // The bank is static and shared with the running game, so counts are compared
                // against the size before this check.
                int before = TextureBank.textures.Count;
                Texture2D first = TextureBank.load("Other/GameLogo", host.Game.Content);
                Texture2D second = TextureBank.load("Other/GameLogo", host.Game.Content);
                // A second load of the same path returns the same texture and raises its count to
                // 2 without adding an entry.
                Assert.Same(first, second);
                Assert.Equal(before + 1, TextureBank.textures.Count);

                TextureBank.unload(first);
                Assert.Equal(before + 1, TextureBank.textures.Count);
                // The second unload takes the count to 0, and the entry is dropped.
                TextureBank.unload(first);
                Assert.Equal(before, TextureBank.textures.Count);

                // Dropping the entry does not dispose the texture; the ContentManager still caches
                // it, so the next load returns the same object.
                Assert.False(first.IsDisposed);
                Assert.Same(first, TextureBank.load("Other/GameLogo", host.Game.Content));
                // Balances the load above so that the shared list ends as it began.
                TextureBank.unload(first);
            }
        }

        [Fact]
        public void InputMappingMovesTheShipTheWayTheKeysAndStickPoint()
        {
            // Replaces the shared settings; the first two maps expect the arrow keys, so the
            // alternate mode must be off here.
            Settings.s = new SettingsStruct(true);
            InputMap map = InputMapping.getMapFromKeys(new KeyboardState(Keys.Right, Keys.Down, Keys.Space), new GamePadState());
            // movement counts left as positive, so Right gives -1, which the negation reads as 1;
            // Down likewise gives a wmovement of -1.
            Assert.Equal(1, -map.now.movement);
            Assert.Equal(1, -map.now.wmovement);
            Assert.True(map.now.useItem);

            // Stick X is subtracted, so -1 makes movement 1; stick Y is added, so 1 makes
            // wmovement 1. The negated asserts then read -1.
            map = InputMapping.getMapFromKeys(new KeyboardState(), new GamePadState(new Vector2(-1, 1), Vector2.Zero, 0, 0, Buttons.A));
            Assert.Equal(-1, -map.now.movement);
            Assert.Equal(-1, -map.now.wmovement);
            Assert.True(map.now.useItem);
            // last is the previous call's now, kept in InputMapping's static field: Space down and
            // movement -1 from the Right key.
            Assert.True(map.last.useItem && map.last.movement == -1);

            // The alternate control mode reads W A S D instead of the arrows.
            Settings.s.DorteroControls = true;
            // In the alternate mode, A counts as left and W as up, and Right is ignored, so
            // movement is 1 and wmovement is 1.
            map = InputMapping.getMapFromKeys(new KeyboardState(Keys.A, Keys.W, Keys.Right), new GamePadState());
            // Reset at once so that the shared setting does not leak; the asserts only read the
            // map already returned.
            Settings.s.DorteroControls = false;
            Assert.Equal(-1, -map.now.movement);
            Assert.Equal(-1, -map.now.wmovement);
        }
    }
}
