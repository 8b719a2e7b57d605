/*
 * Forms the base for a player ship's gun: it loads the bullet texture from the owner's world and
 * offers empty UpdateWeapon and onFire hooks for subclasses. Bullets are Vector4 values taken from
 * a static pool that Enemy also returns hit bullets to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace SelvaLix
{
    class Weapon : UpdatableObject
    {
        public PlayerShip owner;
        public float cooldown;
        public float cooldownDuration = 1;
        public float bulletCollisionRange = 5;
        public Vector2 bulletVelocity;
        public static float BULLET_SCALE = .8f;
        public Microsoft.Xna.Framework.Graphics.Texture2D bulletTex;
        public static List<Vector4> bulletPool = new List<Vector4>();
        public List<Vector4> bullets = new List<Vector4>();
 

        public Weapon(ScreenManager sman, PlayerShip playerOwner):base(sman)
        {
            owner = playerOwner;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // owner and its world must be set before this runs.
            bulletTex = TextureBank.load("Bullet", owner.world.Content);
        }

        public virtual void UpdateWeapon(GameTime gameTime, bool isShooting){}

        public virtual void onFire() { }

        public static Vector4 getBullet()
        {
            if (bulletPool.Count <= 0)
            {
                // When the pool is empty, one bullet is created and logged so a value is always
                // returned.
                Console.WriteLine("Need a Larger BulletPool!");
                bulletPool.Add(new Vector4());
            }
            Vector4 bul = bulletPool[bulletPool.Count - 1];
            bulletPool.RemoveAt(bulletPool.Count - 1);
            return bul;
        }
    }
}
