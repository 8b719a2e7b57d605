/*
 * A tougher ShootingEnemy that survives two hits and dies on the third, and after the base content
 * loads it takes a different sprite cell, hitbox, bullet settings and speed.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace SelvaLix
{
    class StrongEnemy : ShootingEnemy
    {
        public int HP = 3;

        public StrongEnemy(ScreenManager sman, World w, Vector2 p)
            : base(sman, w, p)
        {

        }

        public override void LoadContent()
        {
            base.LoadContent();
            ssLocation.X = PlayerShip.SHEET_ITEM_SIZE * 5;
            hitboxRange = 20;
            bulletDirection = new Vector2(-1, 0);
            bulletSpeed = 600;
            bulletHitRange = 8;
            speed = 170;
        }

        public override void onShot()
        {
            // Each hit costs one HP, and only the hit that brings HP to zero reaches base.onShot.
            HP--;
            if (HP <= 0)
            {
                base.onShot();
            }
        }
    }
    }
