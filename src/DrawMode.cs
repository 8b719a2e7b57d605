/*
 * Lists five named drawing styles as values of one enumeration.
 */
namespace SelvaLix{
    using Microsoft.Xna.Framework.Graphics;
 
    public enum DrawMode
    {
        EnlargeOnFadeout,
        RotationallyAligned,
        EnlargeOnFadeoutAlpha,
        Normal,
        Alpha
    }
}
