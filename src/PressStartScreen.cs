/*
 * A title screen that shows an optional message and a prompt. It waits for Left Shift to start the
 * game world or Escape to quit. The world is created while content loads, so it already exists
 * when the key is pressed and it is handed straight to the screen manager.
 */
namespace SelvaLix{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    class PressStartScreen : GameScreen {

        World w;

        string message;

        SpriteFont font;

        public PressStartScreen()
        {
            message = "";
        }

        public PressStartScreen(string msg)
        {
            message = msg;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            w = new World(ScreenManager);
            font = ScreenManager.Game.Content.Load<SpriteFont>( @"Menus\HelveticaNeue27");
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            if (Utils.keyPressed(input,Keys.LeftShift,PlayerIndex.One))
            {
                // This screen begins leaving before the world is added, so the title does not stay
                // underneath the game.
                this.ExitScreen();
                ScreenManager.AddScreen(w,null);
            }

            if (Utils.keyPressed(input,Keys.Escape,PlayerIndex.One))
                ScreenManager.Game.Exit();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);


            // The back buffer is cleared to black every frame before the text is drawn in its own
            // Begin and End pair.
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            ScreenManager.SpriteBatch.Begin();

            
            // The message is empty by default and is drawn at a fixed position above the start
            // prompt.
            ScreenManager.SpriteBatch.DrawString(font, message, new Vector2(300, 300), Color.White);
            ScreenManager.SpriteBatch.DrawString(font, "Press Left Shift to Begin", new Vector2(400, 400), Color.White);
            ScreenManager.SpriteBatch.End();
        }
    }
}
