/*
 * A player weapon that fires one bullet per cooldown period, then moves and draws every live
 * bullet. Each bullet is a Vector4: X and Y hold its position and Z its vertical speed. A bullet
 * comes from getBullet, travels right at bulletVelocity.X, and goes into bulletPool once it passes
 * the viewport's right edge.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SelvaLix
{
    internal class Gun1 : Weapon
    {
        public Gun1(ScreenManager sman, PlayerShip ship) : base(sman, ship)
        {

        }

        public override void LoadContent()
        {
            base.LoadContent();

            cooldownDuration = PlayerShip.SHOT_COOLDOWN;
            // Only the X part is used for horizontal travel, because each bullet keeps its own
            // vertical speed in Z.
            bulletVelocity = new Vector2(PlayerShip.BULLET_SPEED, 0);
        }



        public override void UpdateWeapon(GameTime gameTime, bool isShooting)
        {
            base.UpdateWeapon(gameTime, isShooting);

            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            cooldown -= elapsedSeconds;

            // The cooldown keeps dropping while the trigger is idle, so it can sit well below zero
            // and the first press fires at once. At most one bullet spawns per update.
            if (isShooting && cooldown <= 0)
            {
                Vector4 newBullet = getBullet();
                newBullet.X = owner.pos.X + PlayerShip.SHEET_ITEM_SIZE / 2 + PlayerShip.BULLET_OFFSET.X;
                newBullet.Y = owner.pos.Y + PlayerShip.SHEET_ITEM_SIZE / 2 + PlayerShip.BULLET_OFFSET.Y;
                newBullet.Z = Utils.rand(10.01f); //y velocity
                

                bullets.Add(newBullet);
                

                cooldown = cooldownDuration;
            }

            //for all in list
            for (int i = 0; i < bullets.Count; i++)
            {
                // Vector4 is a struct, so this is a copy, and it must be written back into the
                // list below.
                Vector4 bullet = bullets[i];

                bullet.X += elapsedSeconds * bulletVelocity.X;
                bullet.Y += elapsedSeconds * bullet.Z;

                if (bullet.X > screenManager.GraphicsDevice.Viewport.Width)
                {
                    bulletPool.Add(bullet);
                    bullets.RemoveAt(i);
                    // RemoveAt shifts the later bullets down one slot, so stepping i back keeps
                    // the next bullet from being skipped.
                    i--;
                }
                else
                {
                    bullets[i] = bullet;
                }
            }
            
            

        }
        

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            for (int i = 0; i < bullets.Count(); i++)
            {
                // Putting the origin at the texture centre makes each bullet's X,Y pair the middle
                // of its sprite.
                owner.world.sman.SpriteBatch.Draw(bulletTex, new Vector2(bullets[i].X, bullets[i].Y), null, Color.White, 0, new Vector2(bulletTex.Width / 2, bulletTex.Height / 2), World.pixel_scale * BULLET_SCALE, SpriteEffects.None, 0.5f);
                if (World.SHOWING_HITBOXES)
                {
                    Debug.drawHitRange(bulletCollisionRange, new Vector2(bullets[i].X, bullets[i].Y));   
                }
            }
        }
    }
}
