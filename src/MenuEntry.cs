using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace SelvaLix
{
    /// <summary>
    /// One line of menu text that pulses in size while selected and fades with the screen's
    /// transition.
    /// </summary>
    class MenuEntry
    {

        #region Fields and properties

        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        #endregion
        #region Events
        /// <summary>
        /// He invocie of the method is called when the entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// This method raises the selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }
        #endregion
        #region Initialisation
        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
        }

        #endregion
        #region Update and draw

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // At 4 per second, the selection effect goes fully in or out in 0.25 s, clamped to
            // 0..1.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade+fadeSpeed,1 );
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws this menu entry. This can be overriden to customise the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            Color colour = isSelected ? Color.SkyBlue : Color.White;
            double time = gameTime.TotalGameTime.TotalSeconds;
            // sin + 1 ranges over 0..2, so at full selection the scale swings between 1 and 1.1
            // about once a second (2π/6 s).
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            // Rebuilding the colour from RGB makes it opaque before it is scaled: a
            // TransitionAlpha of 128 dims every channel to about half.
            colour = new Color(colour.R, colour.G, colour.B);
            colour = colour * (screen.TransitionAlpha / (float)255);
            ScreenManager manager = screen.ScreenManager;
            SpriteBatch spriteBatch = manager.SpriteBatch;
            SpriteFont font = manager.Font;

            // Centring the origin makes position the text's centre, so the pulse grows around it.
            Vector2 origin = new Vector2(font.MeasureString(text).X / 2, font.LineSpacing/2);

           spriteBatch.DrawString(font, text, position, colour, 0, origin, scale, SpriteEffects.None, 0);        
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // The height is one line regardless of the pulse scale, so pulsing never shifts the
            // layout.
            return screen.ScreenManager.Font.LineSpacing;
        }
        #endregion

    }
}
