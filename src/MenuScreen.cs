/*
 * Shows a vertical list menu with a title that slides in and out with the screen transition.
 * HandleInput moves a wrapping selection index and forwards select or cancel. Update lets each
 * entry animate knowing whether it is highlighted. Draw lays the entries out from the top down and
 * then draws the title with a drop shadow. Subclasses fill MenuEntries and override OnSelectEntry
 * or OnCancel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SelvaLix
{
    abstract class MenuScreen : GameScreen
    {
        /// <summary>
        /// Index into menuEntries; it wraps at both ends, so it stays in range while the list has
        /// entries.
        /// </summary>
        int selectedEntry;
        string menuTitle;
        private List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Exposed as IList so subclasses can add their entries.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                // Wrapping: moving up from entry 0 of a four-entry menu selects entry 3.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }
            PlayerIndex playerIndex;

            // Select is checked first, so a frame that reports both only selects.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Reads selectedEntry rather than entryIndex; the two match when called from
            // HandleInput. At least one entry is needed, since the index is used directly.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            // By default cancelling closes the menu.
            ExitScreen();
        }

        /// <summary>
        /// Adapter with the event-handler signature, so a menu entry's event can be wired straight
        /// to OnCancel.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e) { OnCancel(e.PlayerIndex); }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // An entry is highlighted only while this screen is active.
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, 180);
            // Squaring eases the slide: at TransitionPosition 0.5 the offset is 0.25, which moves
            // entries 64 pixels left while transitioning on or 128 pixels right otherwise.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            spriteBatch.Begin();
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this,position,isSelected,gameTime);
                // Entries stack downward from y 180, each advancing by its own height plus a
                // 50-pixel gap.
                position.Y = position.Y + (menuEntry.GetHeight(this) + 50);
            }

            // Draw the menu title font.

            font = ScreenManager.TitleFont;
            Vector2 titlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, 80);
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            // Title alpha follows TransitionAlpha, so the title fades with the screen.
            Color titleColor = new Color(255, 255, 255, (int)TransitionAlpha);
            float titleScale = 1;

            // The title rises by up to 100 pixels as the transition offset grows.
            titlePosition.Y = titlePosition.Y -= transitionOffset * 100;

            // A black copy one pixel up and left is drawn first as a shadow under the coloured
            // title.
            spriteBatch.DrawString(font, menuTitle, titlePosition - Vector2.One, Color.Black,
                                   0, titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
