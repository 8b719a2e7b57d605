/*
 * Draws a horizontal row of menu tiles through the ScreenManager's SpriteBatch and tracks which
 * one is selected, wrapping at both ends. Up and down reuse the right and left moves, and the
 * LoadContent, selected, wasTransitionedTo and sendData hooks do nothing here. numberOfTiles
 * starts at zero, so nothing is drawn until it is set and both texture lists hold at least that
 * many entries.
 */
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace SelvaLix
{
    class TileMenu
    {
        public ScreenManager screenManager;
        public ContentManager content;
        /// <summary>
        /// Index into both tile lists; once tiles exist, the selection methods keep it between 0
        /// and numberOfTiles - 1.
        /// </summary>
        public int selectedTileindex;
        public int numberOfTiles;
        public Rectangle drawPos;
        public List<Texture2D> tiles = new List<Texture2D>();
        /// <summary>
        /// Unselected image for each slot, drawn with the tint; tiles holds the image used for the
        /// selected slot.
        /// </summary>
        public List<Texture2D> uTiles = new List<Texture2D>();
        /// <summary>
        /// Grey tint for unselected tiles: each colour channel is 255 times this value, so 0.5
        /// gives 127 because the cast truncates 127.5. Exactly 0 is treated as plain white, not
        /// black.
        /// </summary>
        public float transitionAlpha;
        public Color transitionColor;

        public TileMenu(ScreenManager sman, ContentManager contentManager)
        {
            content = contentManager;
            screenManager = sman;
            selectedTileindex = 0;
            numberOfTiles = 0;
            transitionAlpha = 1;
        }

        public virtual void LoadContent()
        {
        }

        /// <summary>
        /// Draws the tiles side by side at the given offset, starting from the left edge.
        /// </summary>
        public virtual void DrawAtOffset(Vector2 offset, GameTime gameTime)
        {
            drawPos.X = (int)offset.X;
            drawPos.Y = (int)offset.Y;

            if(transitionAlpha != 0)
            {
                transitionColor.R = (byte)(255 * transitionAlpha); 
                transitionColor.G = (byte)(255 * transitionAlpha);
                transitionColor.B = (byte)(255 * transitionAlpha);
                transitionColor.A = 255;
            }
            else
            {
                transitionColor = Color.White;
            }

            for (int i = 0; i < numberOfTiles; i++)
            {
                // Width comes from the selected-state texture; height stays at drawPos.Height,
                // which this class never sets.
                drawPos.Width = tiles[i].Width;
                if (i == selectedTileindex)
                {
                    screenManager.SpriteBatch.Draw(tiles[i], drawPos, Color.White);
                }
                else
                {
                    screenManager.SpriteBatch.Draw(uTiles[i], drawPos, transitionColor);
                }
                // Each tile starts where the previous one ended.
                drawPos.X += drawPos.Width;                
            }
        }
        public virtual void selectionRight()
        {
            selectedTileindex++;
            // Wraps to the first tile: with 3 tiles, index 2 goes to 0.
            if (selectedTileindex >= numberOfTiles)
            {
                selectedTileindex = 0;
            }
        }
        public virtual void selectionDown()
        {
            selectionRight();
        }
        public virtual void selectionUp()
        {
            selectionLeft();
        }
        public virtual void selectionLeft()
        {
            if (numberOfTiles > 0)
            {
                // The C# remainder keeps the dividend's sign, so with 3 tiles index 0 gives -1,
                // and the loop adds 3 to reach 2.
                selectedTileindex = (selectedTileindex - 1) % numberOfTiles;
                while (selectedTileindex < 0) selectedTileindex += numberOfTiles;
            }
        }
        public virtual void selected(TileMenuScreen container)
        {
        }
        public virtual void wasTransitionedTo(TileMenuScreen screenFrom)
        {
        }
        public virtual void sendData(string data)
        {
        }

    }
}
