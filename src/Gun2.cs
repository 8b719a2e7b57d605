/*
 * A Gun1 variant that fires a vertical fan of bulletsToCreate bullets per shot, each with a wider
 * random vertical speed. It replaces Gun1's update entirely and does not call the base version.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SelvaLix
{
    internal class Gun2 : Gun1
    {
        /// <summary>
        /// The two-argument constructor keeps this value of two, and the three-argument constructor
        /// overwrites it.
        /// </summary>
        public int bulletsToCreate = 2;
        public Gun2(ScreenManager sman, PlayerShip ship) : base(sman, ship)
        {
        }

        public Gun2(ScreenManager sman, PlayerShip ship, int bulletsPerShot) : base(sman, ship)
        {
            bulletsToCreate = bulletsPerShot;
        }

        public override void UpdateWeapon(GameTime gameTime, bool isShooting)
        {

            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            cooldown -= elapsedSeconds;
            
            if (isShooting && cooldown <= 0)
            {

                // With zero bullets this loop never runs, so the division by bulletsToCreate below
                // is never reached, but the cooldown still resets.
                for (int i=0; i < bulletsToCreate; i++)
                {
                    Vector4 newBullet = getBullet();
                    newBullet.X = owner.pos.X + PlayerShip.SHEET_ITEM_SIZE / 2 + PlayerShip.BULLET_OFFSET.X;
                    // Take S as SHEET_ITEM_SIZE times pixel_scale and n as bulletsToCreate. Bullet
                    // i then sits at S*i/n - S/2 + S/3 from the ship's offset point. For n = 2
                    // that gives -S/6 and S/3, so the two shots are S/2 apart.
                    newBullet.Y = owner.pos.Y + PlayerShip.BULLET_OFFSET.Y - PlayerShip.SHEET_ITEM_SIZE * World.pixel_scale / 2 + PlayerShip.SHEET_ITEM_SIZE * World.pixel_scale / bulletsToCreate * i + PlayerShip.SHEET_ITEM_SIZE * World.pixel_scale / 3  ;
                    newBullet.Z = Utils.rand(20.01f); //y velocity

                    bullets.Add(newBullet);
                }


                cooldown = cooldownDuration;
            }

            //for all in list
            for (int i = 0; i < bullets.Count; i++)
            {
                Vector4 bullet = bullets[i];

                bullet.X += elapsedSeconds * bulletVelocity.X;
                bullet.Y += elapsedSeconds * bullet.Z;

                // Bullets are kept until they are twice the viewport width past pos.X, which is
                // further out than Gun1's cutoff.
                if (bullet.X > pos.X + screenManager.GraphicsDevice.Viewport.Width * 2)
                {
                    bulletPool.Add(bullet);
                    bullets.RemoveAt(i);
                    i--;
                }
                else
                {
                    bullets[i] = bullet;
                }
            }



        }
    }
}
