/*
 * Makes the shooting enemy and each of its bullets bob vertically on a sine wave of amplitude
 * WAVE_HEIGHT, layered on top of the straight movement from ShootingEnemy.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace SelvaLix
{
    class WaveShotEnemy : ShootingEnemy
    {
        public static float WAVE_HEIGHT = 150;

        private float lastWaveMove;
        private float waveAccumilator;

        public WaveShotEnemy(ScreenManager sman, World w, Vector2 pos) : base(sman, w, pos) { }

        public override void LoadContent()
        {
            base.LoadContent();
            bulletTex = TextureBank.load("Bullet", world.Content);
            ssLocation.X = PlayerShip.SHEET_ITEM_SIZE * 3;
            bulletDirection = new Vector2(-1, 0);
            bulletSpeed = 400;
            bulletHitRange = 6;
            // CooldownTime changes after construction, so the first shot still waits the 2 seconds
            // set then, and later shots come every 1.5 seconds.
            CooldownTime = 1.5f;
            speed = 300;
        }

        public override void assignNewBullet()
        {
            Vector4 b = ShootingEnemy.getBullet();
            b.X = pos.X;
            b.Y = pos.Y;
            // Zeroing the phase and the last offset starts each bullet's wave at its spawn height.
            b.Z = 0;
            b.W = 0;
            bullets.Add(b);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            waveAccumilator += (float)gameTime.ElapsedGameTime.TotalSeconds*2.0f;
            // Removing last frame's offset before adding the new one keeps the wave from building
            // up into drift; the phase gains 2 radians a second, so one cycle takes about 3.14
            // seconds and Y swings 150 pixels either side.
            pos.Y -= lastWaveMove;
            lastWaveMove = (float)Math.Sin(waveAccumilator) * WAVE_HEIGHT;
            pos.Y += lastWaveMove;
            Vector4 vec;
            for(int i =0; i < bullets.Count();i++){
                vec = bullets[i];
                // Bullets store their phase in Z and their last offset in W; a phase gain of 2.5
                // radians a second makes one bullet cycle about 2.5 seconds.
                vec.Z += (float)gameTime.ElapsedGameTime.TotalSeconds *2.5f;
                vec.Y -= vec.W;
                vec.W = (float)Math.Sin(vec.Z) * WAVE_HEIGHT;
                vec.Y += vec.W;
                bullets[i] = vec;
            }
        }
    }
}
