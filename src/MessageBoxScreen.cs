/*
 * Shows a popup message over the screens beneath it and turns a select or cancel press into an
 * event followed by an exit. HandleInput raises Accepted or Cancelled with the player who pressed,
 * then calls ExitScreen. The box then fades off over 0.2 s before the manager removes it. Draw
 * darkens what lies under the box and draws the message centred on a padded panel, scaled by
 * TransitionAlpha so that it fades with the transition.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix
{
    /// <summary>
    /// Popup message box. Select raises Accepted and cancel raises Cancelled; either way the box
    /// leaves.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        string message;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        public MessageBoxScreen(string message)
            : this(message, true)
        {
        }

        public MessageBoxScreen(string message, bool includeUsageText)
        {
            // Appended after the message, so it becomes part of the text that is measured and
            // centred.
            const string usageText = "\nSpace, Enter, A button = ok" +
                                     "\nEsc, B button = cancel";

            this.message = includeUsageText ? message + usageText : message;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Cancel is tried only when select fails, so one frame raises at most one of the two
            // events.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // With no subscriber, no event is raised, but the box still exits.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // TransitionOffTime is 0.2 s, so this only sets IsExiting; the box is removed once
                // it has fully transitioned off.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken the screens below the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Centre the message in the viewport, on a box a little larger than the text.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            // Example: in a 1280x800 viewport, text measuring 200x60 is placed at (540, 370).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            const int hPad = 32;
            const int vPad = 16;
            // Pads 32 on each side and 16 above and below: that 200x60 text gets a 264x92 box at
            // (508, 354).
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad, (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2, (int)textSize.Y + vPad * 2);

            // TransitionAlpha runs from 0 to 255, so text and box go from clear to opaque as the
            // box transitions on, and back as it goes off.
            Color color = Color.White * (TransitionAlpha / 255f);

            spriteBatch.Begin();
            spriteBatch.Draw(Utils.white, backgroundRectangle, new Color(30, 30, 60) * (TransitionAlpha / 255f));
            spriteBatch.DrawString(font, message, textPosition, color);
            spriteBatch.End();
        }
    }
}
