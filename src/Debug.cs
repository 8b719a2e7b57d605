/*
 * Draws translucent circles that show hit ranges while debugging. init must run first: it stores
 * the screen manager's SpriteBatch and loads the filled and outline circle textures. The
 * float-and-position overload of drawHitRange depends on both, and it reuses one static rectangle
 * on every call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix{
    public static class Debug
    {
        public static Color hitboxColor = new Color(10, 82, 220, 200);

        private static Rectangle r;

        public static Texture2D circle;

        public static Texture2D circleOutline;

        private static SpriteBatch sb;

        public static void init(ScreenManager s, ContentManager content)
        {
            sb = s.SpriteBatch;

            circle = TextureBank.load("Other\\Circle",content);
            circleOutline = TextureBank.load("Other\\CircleOutline",content);

        }

        public static void drawHitRange(SpriteBatch s, Texture2D circle, float range, Vector2 pos, Vector2 origin)
        {

            s.Draw(circle, pos, null, hitboxColor, 
                0, origin, World.pixel_scale, SpriteEffects.None, .1f);
        }

        public static void drawHitRange(float range, Vector2 pos)
        {
            range *= World.pixel_scale;
            // The range is treated as a diameter and the square is centred on pos. For example,
            // range 10 with pixel_scale 2 gives a 20-pixel square from pos.X-10 to pos.X+10.
            r.X = (int)(pos.X - range/2);
            r.Y = (int)(pos.Y - range/2);
            r.Width = (int)(range);
            r.Height = (int)(range);
            sb.Draw(circle, r, null, hitboxColor, 0f, Vector2.Zero,
                SpriteEffects.None, .1f);
        }

    }
}
