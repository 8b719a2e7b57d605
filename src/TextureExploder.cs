/*
 * Turns a sprite into a burst of one-pixel particles held in fixed static arrays. explodeTexture
 * reads the colours and harvestColorData writes each non-transparent pixel into the next ring
 * slot. Update slows and fades every slot each frame, and Draw tints the shared white pixel with
 * each slot's colour, so init must run before Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix
{
    public static class TextureExploder
    {
        public static int MAX_PARTICLES = 7000;
        public static float START_SPEED = 100;
        public static float SPEED_VARIANCE = 100f;
        public static float PARTICLE_ACCELERATION = -100f;
        public static float COLOR_DECAY = 0.2f;
        public static Vector2[] pos = new Vector2[MAX_PARTICLES];
        public static Vector2[] dir = new Vector2[MAX_PARTICLES];
        public static float[] spd = new float[MAX_PARTICLES];
        public static Color[] clr = new Color[MAX_PARTICLES];
        /// <summary>
        /// Reused for sprite-sheet-sized textures, so the usual explosions need no new array on
        /// each call.
        /// </summary>
        private static Color[] colorBuffer = new Color[PlayerShip.SHEET_ITEM_SIZE * PlayerShip.SHEET_ITEM_SIZE];

        private static Texture2D whitePixel;

        public static void init(GraphicsDevice gd)
        {
            whitePixel = new Texture2D(gd, 1, 1);
            whitePixel.SetData(new Color[]{Color.White});
        }
        
        public static void explodeTexture(Texture2D tex,Vector2 posi){
            // Shifts back by half the texture, scaled to world pixels, so the burst is centred on
            // posi.
            Vector2 topleft = posi - new Vector2(tex.Width / 2, tex.Height / 2) * World.pixel_scale;

                Color[] c;
            if(tex.Width == PlayerShip.SHEET_ITEM_SIZE && tex.Height == PlayerShip.SHEET_ITEM_SIZE){
                c = colorBuffer;
            }else{
                c = new Color[tex.Width * tex.Height];
            }
            tex.GetData<Color>(c);
            harvestColorData(c, topleft, tex.Width, tex.Height);
        }

        public static void explodeTexture(Texture2D tex, Vector2 posi, Rectangle source)
        {
            Vector2 topleft = posi - new Vector2(source.Width / 2, source.Height / 2) * World.pixel_scale;
            Color[] c;
            c = colorBuffer;
            // Reads the source rectangle into the shared buffer, so source must be a
            // SHEET_ITEM_SIZE square cell.
            tex.GetData<Color>(0,source,colorBuffer,0,PlayerShip.SHEET_ITEM_SIZE* PlayerShip.SHEET_ITEM_SIZE);
            harvestColorData(c, topleft, PlayerShip.SHEET_ITEM_SIZE, PlayerShip.SHEET_ITEM_SIZE);
        }

        private static void harvestColorData(Color[] c,Vector2 topleft,int wid,int hei){
            Color color;
            for (int i = 0; i < hei; i++ )
            {
                for (int j = 0; j < wid; j++ )
                {
                    color = c[i * wid + j];
                    int pindex = startIndex;
                    if (!color.Equals(Color.Transparent))
                    {
                        // The slots form a ring, so after 7000 harvested pixels the oldest
                        // particles are overwritten.
                        pindex = startIndex % MAX_PARTICLES;
                        pos[pindex] = topleft + new Vector2(j, i) * World.pixel_scale;
                        // The direction points from the cell centre to the pixel, so the pixels
                        // fly outward radially; the pixel at the centre itself stays put.
                        dir[pindex] = new Vector2(j - wid / 2, i - hei / 2);
                        // For an 8-wide cell, the pixel at j=0, i=4 gets (-4, 0), which normalizes
                        // to (-1, 0), while the centre pixel keeps a zero direction.
                        if (dir[pindex] != Vector2.Zero)
                            dir[pindex].Normalize();
                        spd[pindex] = START_SPEED + (float)(Utils.random.NextDouble() * SPEED_VARIANCE);
                        clr[pindex] = c[i * wid + j];
                        startIndex += (1 % MAX_PARTICLES);
                    }
                }
            }

        }

        public static int startIndex = 0;

        public static void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int i = 0; i < MAX_PARTICLES; i++)
            {
                // Speed drops by 100 per second and is clamped at zero, so a start speed between
                // 100 and 200 comes to rest within one to two seconds.
                spd[i] += PARTICLE_ACCELERATION * dt;
                if (spd[i] < 0) spd[i] = 0;
                pos[i] += dir[i] * spd[i] * dt;
                // Alpha decays by about 18% per second, and the byte cast truncates, so at 60 fps
                // an alpha of 255 becomes 254 after one frame.
                clr[i].A = (byte)(clr[i].A * (1 - COLOR_DECAY * dt));
                if (clr[i].A <= 0) clr[i] = Color.Transparent;
            }
        }

        public static void Draw(GameTime gameTime, SpriteBatch sb)
        {
            for (int i = 0; i < MAX_PARTICLES; i++)
            {
                // Every slot is drawn, including never-used ones with transparent default colour,
                // and the layer depth runs from 0.11 up to just under 0.16 by slot index.
                sb.Draw(whitePixel, pos[i], null, clr[i], 0,
                    Vector2.Zero, World.pixel_scale, SpriteEffects.None,
                    0.11f + 0.00001f * (i%5000));
            }
        }
    }
}
