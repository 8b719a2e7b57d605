/*
 * A shooting enemy whose shots aim at the player: after the base setup it loads the bullet texture
 * and sets speeds and hit range, and each shot points the bullet direction at the player's current
 * position.
 */
using System;
using Microsoft.Xna.Framework;

namespace SelvaLix
{
    class SeekerShotEnemy: ShootingEnemy
    {
        public SeekerShotEnemy(ScreenManager sman, World w, Vector2 pos): base(sman, w, pos)
        {

        }

        public override void LoadContent()
        {
            base.LoadContent();

            bulletTex = TextureBank.load("Bullet", world.Content);
            ssLocation.X = PlayerShip.SHEET_ITEM_SIZE * 4;
            bulletDirection = new Vector2(-1, 0);
            bulletSpeed = 500;

            bulletHitRange = 8;

            speed = 300;
        }

        public override void onShot()
        {
            base.onShot();

            bulletDirection = new Vector2(world.player.pos.X - pos.X, world.player.pos.Y - pos.Y);
            // Normalising makes the direction a unit vector, so bulletSpeed alone sets the pace.
            bulletDirection.Normalize();
        }

    }
}
