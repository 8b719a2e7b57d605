using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix
{
    /// <summary>
    /// Exits every current screen and shows the level name. Once the other screens are gone, it
    /// removes itself and adds the loaded Level in its place.
    /// </summary>
    class LevelLoadingScreen : GameScreen
    {
        #region Fields

        bool loadingIsSlow;
        bool otherScreensAreGone;
        String levelName = "No Level Name";
        String levelToLoad;

        /// <summary>
        /// In seconds, counted from this screen's first Update.
        /// </summary>
        double minimumLoadingTime = 6f;//Minimum allowed loading time

        bool first = true;
        bool passedMinimumTime = false;
        double startGameTime;

        #endregion

        #region Initialization


        /// <summary>
        /// The constructor is private: loading screens should
        /// be started by the Load method.
        /// </summary>
        private LevelLoadingScreen(ScreenManager screenManager, bool loadingIsSlow, String levelPath)
        {
            this.loadingIsSlow = loadingIsSlow;
            levelToLoad = levelPath;
            // LevelLoader holds the screen manager statically; it is set here before loadLevelName
            // runs.
            LevelLoader.ScreenManager = screenManager;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            // The name is read up front so the first Draw can show it. A null name is handled in
            // Draw.
            levelName = LevelLoader.loadLevelName(levelPath);
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow, PlayerIndex? controllingPlayer, String levelPath)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                screen.ExitScreen();
            }

            // Create and add the new one loading screen.
            LevelLoadingScreen loadingScreen = new LevelLoadingScreen(screenManager, loadingIsSlow, levelPath);
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        /// <summary>
        /// Does the same as Load.
        /// </summary>
        public static void loadLevel(ScreenManager screenManager, bool loadingIsSlow, PlayerIndex? controllingPlayer, String levelPath)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                screen.ExitScreen();
            }

            // Create and add the new one loading screen.
            LevelLoadingScreen loadingScreen = new LevelLoadingScreen(screenManager, loadingIsSlow, levelPath);
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        #endregion

        #region Update and Draw Methods

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The start time is taken on the first Update because the constructor has no GameTime.
            if (first)
            {
                startGameTime = gameTime.TotalGameTime.TotalSeconds;
                first = false;
            }

            if (gameTime.TotalGameTime.TotalSeconds > startGameTime + minimumLoadingTime)
            {
                passedMinimumTime = true;
            }

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the level loading.

            if (otherScreensAreGone)
            {
                // Removed before the level is added, so the level becomes the top screen.
                // RemoveScreen also drops this screen from the current update pass.
                ScreenManager.RemoveScreen(this);

                Level level = LevelLoader.loadLevel(levelToLoad);
                if (level != null)
                    ScreenManager.AddScreen(level, ControllingPlayer);
                else
                {
                    MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Level Not Found!");

                    confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                    // Dismissing the box either way returns to the tile menu.
                    confirmExitMessageBox.Cancelled += ConfirmExitMessageBoxAccepted;

                    ScreenManager.AddScreen(confirmExitMessageBox, ControllingPlayer);
                }

                // Tells XNA the long loading frame was intended, so it does not run a burst of
                // catch-up updates.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.RemoveScreen(this);
            TileMenuScreen tms = new TileMenuScreen(ScreenManager, ScreenManager.Game.Content);
            tms.LoadContent();
            ScreenManager.AddScreen(tms, ControllingPlayer);
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough to just test
            // ScreenState == TransitionOff: we only want to close down this loading
            // screen once it has been completely drawn, so that the multiple
            // transitions can happen simultaneously.
            if (ScreenState == ScreenState.Active &&
                ScreenManager.GetScreens().Length == 1)
            {
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                
                string message = levelName;

                // Center the text in the viewport.
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                // With no name, a placeholder size is used and nothing is drawn.
                Vector2 textSize = message == null ? new Vector2(50,10) : font.MeasureString(message);
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // Alpha follows the transition, so the name fades in with the screen.
                Color color = new Color(255, 255, 255, (int)TransitionAlpha);

                // Draw the text.
                if(message != null)
                {
                    spriteBatch.Begin();
                    spriteBatch.DrawString(font, message, textPosition, color);
                    spriteBatch.End();
                }
            }
        }


        #endregion
    }
}
