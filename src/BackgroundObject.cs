using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix
{
    /// <summary>
    /// A sprite placed in a level's background. pos is its top-left corner once loaded, Z its
    /// layer depth and parallax strength.
    /// </summary>
    public struct BackgroundObject
    {
        public Vector2 pos;
        public string SpritePath;
        public float XScale;
        public float YScale;
        public float VX;
        public float VY;
        public float Rotation;
        public float Alpha;
        public Color Colour;
        public float Z;
        public Texture2D Texture;
    }
}
