/*
 * Extends the basic enemy with straight-line shots. Every CooldownTime seconds it adds a bullet at
 * its own position and moves each bullet along bulletDirection. Bullets damage the player on
 * contact and are dropped once they pass the left edge. Bullets are Vector4 values whose X and Y
 * hold position, taken from and returned to a pool shared by all instances. When shot while
 * bullets are still flying, the enemy vanishes from view but stays in the world until its last
 * bullet is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace SelvaLix
{
    class ShootingEnemy : Enemy
    {
        /// <summary>
        /// Filled with 100 empty bullets by the first LoadContent that finds it empty; getBullet
        /// adds more on demand.
        /// </summary>
        public static List<Vector4> bulletPool = new List<Vector4>();
        /// <summary>
        /// Seconds left before the next shot; the constructor copies CooldownTime's initial 2
        /// seconds into it.
        /// </summary>
        public float cooldown = 2;
        public float CooldownTime = 2;
        public float bulletSpeed;
        public float bulletScale = .7f;
        public Vector2 bulletDirection;
        public float bulletHitRange;
        public bool isDead;
        public Texture2D bulletTex;

        public List<Vector4> bullets = new List<Vector4>();

        public ShootingEnemy(ScreenManager sman, World w, Vector2 pos):base(sman,w,pos)
        {
            cooldown = CooldownTime;
        }
        public override void LoadContent()
        {
            base.LoadContent();
            if (bulletPool.Count <= 0)
            {
                for (int i = 0; i < 100; i++)
                {
                    bulletPool.Add(new Vector4());
                }
            }
            bulletTex = TextureBank.load("Bullet", world.Content);
            // Third cell of the row that Enemy.LoadContent chose.
            ssLocation.X = PlayerShip.SHEET_ITEM_SIZE * 2;
            bulletDirection = new Vector2(-1, 0);
            bulletSpeed = 500;
            bulletHitRange = 8;
            speed = 300;
        }

        public override void Update(GameTime gameTime)
        {
            // Base Update runs first and handles this enemy's own movement, hits and removal.
            base.Update(gameTime);
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Vector4 bul;
            Vector2 abul = Vector2.Zero;
            // The cooldown keeps counting in loop mode, but shots are fired only outside it.
            cooldown -= dt;

            //Add New Bullets
            if (cooldown <= 0 && !isLoopMode)
            {
                cooldown = CooldownTime;
                assignNewBullet();
            }

            //Calculate Bullet Locations, Check for Hits, Remove bullets that go off screen
            if (bullets.Count > 0 && !isLoopMode)
            {
                for(int i = 0; i < bullets.Count; i++){
                    bul = bullets[i];
                    // At bulletSpeed 500 and dt 1/60, a bullet moves about 8.3 pixels left each
                    // frame.
                    bul.X += (bulletDirection * bulletSpeed * dt).X;
                    bul.Y += (bulletDirection * bulletSpeed * dt).Y;
                    abul.X = bul.X; abul.Y = bul.Y; //Created for ease of function calling without making a lot of garbage.
                    // Same mean-of-ranges test as the enemy body: with bulletHitRange 8 and a
                    // player range of 8, the limit is 8 * World.pixel_scale.
                    if (Vector2.Distance(abul, world.player.pos) < ((bulletHitRange + world.player.collisionRange) / 2.0f) * World.pixel_scale)
                    {
                        world.playerHit();
                        bulletPool.Add(bul);
                        bullets.RemoveAt(i);
                        // Clearing dontRemoveYet once the list empties lets Enemy.Update remove an
                        // already destroyed enemy at its next off-screen check.
                        if (bullets.Count == 0) { dontRemoveYet = false; }
                        i--;
                        continue;
                    }

                    // A bullet is discarded once it is a full texture width, in screen pixels,
                    // past the left edge.
                    if (bul.X < -1 * bulletTex.Width*World.pixel_scale)
                    {
                        bulletPool.Add(bul);
                        if (i < bullets.Count) { bullets.RemoveAt(i); }
                        if (bullets.Count == 0) { dontRemoveYet = false; }
                        i--;
                    }
                    else if (bullets.Count > i)
                    {
                        // Vector4 is a struct, so the moved copy must be written back.
                        bullets[i] = bul;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            if (!isLoopMode)
            {
                for (int i = 0; i < bullets.Count; i++)
                {
                    world.sman.SpriteBatch.Draw(bulletTex, new Vector2(bullets[i].X, bullets[i].Y), null, Color.Red, 0, new Vector2(bulletTex.Width / 2, bulletTex.Height / 2), World.pixel_scale * (bulletScale), SpriteEffects.FlipHorizontally, .5f);
                    if (World.SHOWING_HITBOXES)
                    {
                        Debug.drawHitRange(bulletHitRange, new Vector2(bullets[i].X, bullets[i].Y));
                    }
               }
            }
        }

        public override void onShot()
        {
            isDead = true;
            // With no bullets in flight, the enemy is removed the normal way.
            if (bullets.Count == 0)
            {
                base.onShot();
            }
            else
            {
                TextureExploder.explodeTexture(Enemy.spritesheet, pos, ssLocation);
                // X = int.MinValue puts the enemy far past the left edge and away from every hit
                // test. dontRemoveYet stops Enemy.Update from removing it, so its bullets keep
                // moving and can still hurt the player.
                pos = new Vector2(int.MinValue, int.MaxValue);
                dontRemoveYet = true;
                // The kill is reported now, even though removal waits for the bullets.
                world.enemyKilled();
                
            }
        }

        public static Vector4 getBullet()
        {
            if (bulletPool.Count <= 0)
            {
                // An empty pool gets one new bullet, with a log line, so the call always returns a
                // value.
                Console.WriteLine("Enemy BulletPool Emptied");
                bulletPool.Add(new Vector4());
            }
            Vector4 bul = bulletPool[bulletPool.Count - 1];
            bulletPool.RemoveAt(bulletPool.Count - 1);
            return bul;
        }

        public virtual void assignNewBullet()
        {
            // Only X and Y are set; Z and W keep whatever the pooled value held.
            Vector4 b = getBullet();
            b.X = pos.X;
            b.Y = pos.Y;
            bullets.Add(b);
        }
    }
}
