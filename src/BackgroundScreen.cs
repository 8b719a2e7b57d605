/*
 * Draws a menu backdrop: a full-screen gradient tinted blue, with the game logo slowly rotating
 * above it and faded by the screen's transition alpha. LoadContent must run before Draw, because
 * Draw reads the logo's size. Update advances the rotation and records the fade amount that Draw
 * passes to the screen manager to darken the back buffer.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SelvaLix
{
    class BackgroundScreen : GameScreen
    {
        private ContentManager content;

        Texture2D backgroundTexture;
        Texture2D backGradient;

        float imageRotation;

        int fadeinAlpha = 0;


        /// <summary>
        /// Fades in over 2.5 seconds and out over 0.4 seconds.
        /// </summary>
        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(2.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.4);
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>("Other/GameLogo");
            backGradient = content.Load<Texture2D>("Other/GradientStrip");

            imageRotation = 0;
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Always passes false as coveredByOtherScreen to the base, whatever the caller
            // reports.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Turns 0.12 radians per second, so one full turn takes about 52 seconds.
            imageRotation += (float)gameTime.ElapsedGameTime.TotalSeconds * 0.12f;

            if (!coveredByOtherScreen)
            {
                // This is the inverse of the transition alpha; while the screen is covered, the
                // last value is kept.
                fadeinAlpha = 255 - TransitionAlpha;
            }
        }

        public override void Draw(GameTime gameTime)
        {

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Rectangle fullscreen = new Rectangle(0, 0,
                                                 viewport.Width,
                                                 viewport.Height);

            // The logo is drawn with its centre as origin, so these coordinates place its centre:
            // with a 1280x720 viewport and a 512x512 logo, the centre lands at (902, 402).
            Rectangle logoScreen = new Rectangle(viewport.Width - (int)(backgroundTexture.Width * 0.74f),
                                                 (int)(viewport.Height - backgroundTexture.Height * 0.62),
                                                 backgroundTexture.Width,
                                                 backgroundTexture.Height);

            byte fade = TransitionAlpha;



            // Deferred sorting draws in call order, so the gradient lies under the logo whatever
            // their layer depths.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.Draw(backGradient, fullscreen, null, Color.CornflowerBlue, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.7f);



            // Tint and alpha follow TransitionAlpha, with alpha halved so the logo stays
            // translucent.
            spriteBatch.Draw(backgroundTexture, logoScreen, null, new Color(fade,fade,fade,fade/2), imageRotation,new Vector2(backgroundTexture.Width/2,backgroundTexture.Height/2), SpriteEffects.None, 0.8f);

            spriteBatch.End();

            // If the game is transitioning between screens, this fades out what is currently on-screen. 
            //If it is doing a non-modal transition (like from the title to the main menu) then we need this in the background screen
            ScreenManager.FadeBackBufferToBlack(fadeinAlpha);
        }
    }
}
