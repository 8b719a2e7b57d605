/*
 * Holds where a sprite is placed, its scale and its layer depth; the shorter constructor sets
 * spriteIndex to 0.
 */
using Microsoft.Xna.Framework;

namespace SelvaLix
{
    public struct SpritePlacementData
    {
         public Vector2 pos;
         public float depth;
         public Vector2 scale;
         public int spriteIndex;

         public SpritePlacementData(Vector2 position, Vector2 scales, float layerDepth)
        {
           pos = position;
           scale = scales;
            depth = layerDepth;
            spriteIndex = 0;
        }

        public SpritePlacementData(Vector2 position, Vector2 scales, float layerDepth,int SpriteIndex)
        {
            pos = position;
            scale = scales;
            depth = layerDepth;
            spriteIndex = SpriteIndex;
        }

        /// <summary>
        /// Builds a new BackgroundObject on each read, with a white colour, full alpha, no rotation
        /// or velocity, an empty path and no texture; only position, scale and depth carry over,
        /// and spriteIndex is dropped.
        /// </summary>
        public BackgroundObject BackgroundObjectVersion
        {
            get
            {
                return new BackgroundObject()
                {
                    Alpha = 1,
                    Colour = Color.White,
                    pos = pos,
                    Rotation = 0,
                    SpritePath = "",
                    Texture = null,
                    VX = 0,
                    VY = 0,
                    XScale = scale.X,
                    YScale = scale.Y,
                    Z = depth,

                };
            }

        }
    }
}
