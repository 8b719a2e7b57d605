/*
 * Sets up a fullscreen 1280x800 game window, then loads shared helpers and hands control to a
 * screen manager that runs as a game component. The first screen is either the level named on the
 * command line or a start screen, and save data is loaded after that. Update only checks the first
 * gamepad's Back button to quit, and all other per-frame work happens in the registered
 * components.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SelvaLix
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        private ScreenManager screenManager;
        private string levelPath;
        /// <summary>
        /// A null levelPath means no level was given, and LoadContent then opens the start screen.
        /// </summary>
        public Game1(string levelPath = null)
        {
            this.levelPath = levelPath;
            Window.Title = "SelvaLix";
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferHeight = 800;
            graphics.PreferredBackBufferWidth = 1280;
            graphics.IsFullScreen = true;
            Content.RootDirectory = "Content";
        }
        protected override void Initialize()
        {
            // The screen manager has to exist before base.Initialize, because base.Initialize is
            // what calls LoadContent, and LoadContent uses it.
            screenManager = new ScreenManager(this);
            base.Initialize();
        }
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Utils.White(Content);
            TextureExploder.init(GraphicsDevice);
            screenManager.Initialize();
            // The manager is added to Components only after its own Initialize call, so the base
            // Update and Draw drive it from then on.
            Components.Add(screenManager);
            Debug.init(screenManager, screenManager.Game.Content);
            // A level file given to the program starts that level instead of the title.
            if (levelPath != null)
                LevelLoadingScreen.Load(screenManager, true, PlayerIndex.One, levelPath);
            else
                screenManager.AddScreen(new PressStartScreen(), null);
            // Save data is read only after the first screen has been queued, so the level or start
            // screen already exists when this runs.
            SaveData.LoadData(screenManager);
        }

        protected override void UnloadContent()
        {
            
        }
        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();
            base.Update(gameTime);
        }
        protected override void Draw(GameTime gameTime)
        {
            // The clear colour only shows where the screens draw nothing, since base.Draw runs the
            // components afterwards.
            GraphicsDevice.Clear(Color.CornflowerBlue);
            base.Draw(gameTime);
        }
    }
}
