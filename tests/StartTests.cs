/*
 * Checks a fresh GameHost: PressStartScreen on top, a fullscreen 1280 by 800 back buffer, and an
 * exit request only after Escape.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SelvaLix.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheTitleFullscreenAndEscapeEndsTheGame()
        {
            using (GameHost host = new GameHost())
            {
                Assert.IsType<PressStartScreen>(host.Top);
                Assert.True(host.Game.GraphicsDevice.PresentationParameters.IsFullScreen);
                Assert.Equal(1280, host.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(800, host.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                // Three idle steps must not request an exit, so the request comes from the key
                // press.
                host.Step(3);
                Assert.False(host.AskedToExit);

                host.Press(Keys.Escape);

                Assert.True(host.AskedToExit);
            }
        }
    }
}
