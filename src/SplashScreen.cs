using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;


namespace SelvaLix
{
    /// <summary>
    /// Logo screen: fades in over 2.3 seconds, holds for stayThereTime, then fades out over 0.8
    /// seconds, unless a key or button skips it.
    /// </summary>
    class SplashScreen : GameScreen
    {
        ContentManager content;
        Texture2D logoTexture;
        Rectangle fullscreen;
       
        Texture2D gradient;

        /// <summary>
        /// Hold time in seconds, counted down only while the screen is fully active, so the fade-in
        /// is not part of it.
        /// </summary>
        float stayThereTime = 2.0f;

        /// <summary>
        /// Constructor
        /// </summary>
        public SplashScreen()
        {
            TransitionOnTime = System.TimeSpan.FromSeconds(2.3);
            TransitionOffTime = System.TimeSpan.FromSeconds(0.8);
        }

        /// <summary>
        /// Load graphics content.
        /// </summary>
        public override void LoadContent()
        {
            // Uses the game's shared ContentManager, so unloading it here would also drop other
            // screens' assets.
            if (content == null)
                content = ScreenManager.Game.Content;

            logoTexture = content.Load<Texture2D>("Other/TeamLogo");
            fullscreen = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);
            gradient= TextureBank.load("Other\\SplashScreenGradient", content);
        }


        /// <summary>
        /// Called when this screen is removed from the screen manager.
        /// </summary>
        public override void UnloadContent()
        {
           // Only the logo is released; the gradient loaded through TextureBank is kept.
           TextureBank.unload(logoTexture);
        }
        

        /// <summary>
        /// Updates the background screen. Unlike most screens, this should not
        /// transition off even if it has been covered by another screen: it is
        /// supposed to be covered, after all! This overload forces the
        /// coveredByOtherScreen parameter to false in order to stop the base
        /// Update method wanting to transition off.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            base.Update(gameTime, otherScreenHasFocus, false);

            // Waits one more frame once the time reaches zero before calling ExitScreen.
            if (ScreenState == ScreenState.Active)
            {
                if (stayThereTime <= 0)
                {
                    ExitScreen();
                }
                else
                {
                    stayThereTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
            }
        }

        /// <summary>
        /// Handles input for skipping the splash screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Reads the device directly instead of using InputState, so any held key at all,
            // compared with an empty KeyboardState, skips the splash.
            KeyboardState keyboardState = Keyboard.GetState();
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);
            if (!keyboardState.Equals(new KeyboardState()) ||
                gamePadState.Buttons.A == ButtonState.Pressed ||
                gamePadState.Buttons.Start == ButtonState.Pressed)
            {
                ExitScreen();
            }
        }

        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Make sure there is nothing present when animation from the MainMenu to the game Screen happens.
            if (ScreenState != ScreenState.TransitionOn)
            {
                // Blacks out fully during fade-in; otherwise the black fade follows
                // TransitionAlpha.
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha);
            }
            else
            {
                ScreenManager.FadeBackBufferToBlack(255);
            }

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle logoRectangle = new Rectangle(
                                        viewport.Width / 2 - logoTexture.Width / 2,
                                        viewport.Height / 2 - logoTexture.Height / 2, logoTexture.Width, logoTexture.Height);
            byte fade = TransitionAlpha;
            // Full brightness while fading in and holding; the logo and gradient fade only as the
            // screen exits.
            if (!IsExiting)
            {
                fade = 255;
            }
            // Draw the gradient and the logo
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
           
            spriteBatch.Draw(gradient, fullscreen, new Color(fade, fade, fade, fade));
            spriteBatch.Draw(logoTexture, logoRectangle, new Color(fade, fade, fade, fade));
            spriteBatch.End();
        }
    }
}
