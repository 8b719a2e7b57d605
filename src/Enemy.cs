/*
 * Moves a hostile sprite across the screen at a fixed velocity and checks it each frame against
 * the player's bullets and the player ship. It then removes or recycles the enemy once it passes
 * the left edge. Update does movement, then collision, then off-screen handling, in that order.
 * onShot explodes the sprite, takes it out of world.enemies and reports the kill. Subclasses
 * change speed, sprite cell and death behaviour through the public fields and virtual methods.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace SelvaLix
{
    class Enemy : UpdatableObject
    {
        /// <summary>
        /// Shared by every enemy and loaded only by the first LoadContent call that finds it null.
        /// </summary>
        public static Texture2D spritesheet;
        public World world;
        public float hitboxRange;
        


        //Drawing Stuffz
        public Rectangle ssLocation;
        /// <summary>
        /// drawColor tints the sprite cell; white leaves the texture unchanged.
        /// </summary>
        public Color drawColor = Color.White;
        private Vector2 origin;

        //Movement Variables:
        public bool isLoopMode;
        /// <summary>
        /// Movement per second is vDirection * speed; LoadContent sets (-1,0) and 500, so at 60
        /// frames a second the enemy moves about 8.3 pixels left each frame.
        /// </summary>
        public Vector2 vDirection; //Velocity direction
        public float speed;

        /// <summary>
        /// Set while a destroyed enemy still owns live bullets; it keeps the off-screen test from
        /// removing the enemy until they are gone.
        /// </summary>
        public bool dontRemoveYet;

        /// <summary>
        /// The world has to be stored here because LoadContent reads world.Content.
        /// </summary>
        public Enemy(ScreenManager sman, World worldPlacedIn,Vector2 pos):base(sman)
        {
            world = worldPlacedIn;
            this.Position = pos;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            hitboxRange = 16;
            speed = 500;
            vDirection = new Vector2(-1, 0);
            if (spritesheet == null) { spritesheet = TextureBank.load("PlayerSprites", world.Content); }
            // Picks the second cell of the second-to-last row of square SHEET_ITEM_SIZE cells;
            // subclasses change only X to pick a neighbouring cell.
            ssLocation = new Rectangle(PlayerShip.SHEET_ITEM_SIZE, spritesheet.Height - PlayerShip.SHEET_ITEM_SIZE * 2, PlayerShip.SHEET_ITEM_SIZE, PlayerShip.SHEET_ITEM_SIZE);
            // Centring the origin makes pos the sprite's centre, the same point the distance-based
            // hit tests measure from.
            origin = new Vector2(PlayerShip.SHEET_ITEM_SIZE / 2, PlayerShip.SHEET_ITEM_SIZE / 2);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            pos += dt * (vDirection * speed);

            if (!isLoopMode)
            {
                for (int i = 0; i < world.player.getBullets().Count; i++)
                {
                    // A hit is a centre distance under the mean of the two ranges, scaled to
                    // screen pixels: with hitboxRange 16 and a bullet range of 5 the limit is 10.5
                    // * World.pixel_scale.
                    if (Vector2.Distance(pos, new Vector2(world.player.getBullets()[i].X, world.player.getBullets()[i].Y)) < (hitboxRange + world.player.bulletCollisionRange) / 2.0f*World.pixel_scale)
                    {
                        onShot();
                        // The bullet goes back to the shared Weapon pool before it is dropped from
                        // the player's list.
                        Weapon.bulletPool.Add(world.player.getBullets()[i]);
                        world.player.getBullets().RemoveAt(i);
                        // Step back so the bullet that shifted into slot i is not skipped; once
                        // the hit has taken this enemy out of the wave, no more bullets or
                        // contacts count against it.
                        i--;
                        if (!world.enemies.Contains(this))
                            return;
                    }
                }
                // Touching the ship both hurts the player and destroys this enemy.
                if (Vector2.Distance(pos, world.player.pos) < (hitboxRange + world.player.collisionRange) / 2.0f * World.pixel_scale)
                {
                    world.playerHit();
                    onShot();
                }
            }
            // The enemy counts as gone once its centre is a full sprite cell, in screen pixels,
            // past the left edge.
            if (pos.X < -PlayerShip.SHEET_ITEM_SIZE*World.pixel_scale)
            {
                if (!isLoopMode)
                {
                    if (!dontRemoveYet)
                    {
                        world.removeEnemy(this);
                        return;
                    }
                }
                else
                {
                    // Loop mode recycles the enemy instead: it jumps 1.5 viewport widths right and
                    // gets a random height, so it re-enters from off-screen.
                    pos.X += world.sman.GraphicsDevice.Viewport.Width*1.5f;
                    pos.Y = (float)(Utils.random.NextDouble()*world.sman.GraphicsDevice.Viewport.Height);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            world.sman.SpriteBatch.Draw(spritesheet, pos, ssLocation,drawColor,0,origin,World.pixel_scale,SpriteEffects.None,0.51f);
            if (World.SHOWING_HITBOXES)
            {
                Debug.drawHitRange(hitboxRange, pos);
            }
        }

        /// <summary>
        /// Virtual so ShootingEnemy can delay removal; this version drops the enemy from
        /// world.enemies at once, which is what the Contains check in Update detects to stop
        /// further hit tests.
        /// </summary>
        public virtual void onShot()
        {
           TextureExploder.explodeTexture(spritesheet, pos, ssLocation);
           world.enemies.Remove(this); //Deletes self from world
           world.enemyKilled();
        }
    }
}
