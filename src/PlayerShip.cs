/*
 * Runs the player's ship: HandleInput turns an input map into a per-axis direction and a shooting
 * flag, and Update accelerates or brakes each axis, caps speed, moves and clamps the position,
 * flips between two sprite frames and runs the current weapon. Four weapons are built in
 * LoadContent, and weaponLevel picks the one that updates, draws and supplies bullets; levelUp and
 * levelDown move that index. LoadContent must run before Update or Draw, which index the gun
 * array.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SelvaLix;
using System.Diagnostics;
namespace SelvaLix
{
    class PlayerShip : UpdatableObject
    {
        public float health = MAX_HEALTH;
        /// <summary>
        /// Sprite sheet cells are square, this many pixels per side.
        /// </summary>
        public static int SHEET_ITEM_SIZE = 32;
        public static float MAX_SHIP_SPEED = 180f;
        public static float SHIP_ACCELERATION = 1000f;
        public static float BULLET_SPEED = 900f;
        public static float SHOT_COOLDOWN = 0.18f;
        public static float BULLET_SCALE = 0.8f;
        public static Vector2 BULLET_OFFSET = new Vector2(0, -20);
        public static float ANIMATION_SWAP_DELAY = 0.05f;
        public static float MAX_HEALTH = 10f;

        public float ShipSpeed;
        public Vector2 velocityDirection;
        public Vector2 velocity;
        public World world;
        public Texture2D spritesheet;
        public Rectangle shipSpritesheetLoc;
        bool isShooting;
        private Weapon[] guns;
        public float collisionRange;
        private float animationSwapTimer;
        public bool isVisible = true;
        public float bulletCollisionRange;
        public Color drawColor;
        /// <summary>
        /// Per-axis speed in units per second before World.pixel_scale is applied, kept within plus
        /// or minus MAX_SHIP_SPEED.
        /// </summary>
        private float vx, vy;
        private bool animSwapPlus = true;
        /// <summary>
        /// Index into guns, kept from 0 to 3 by levelUp and levelDown.
        /// </summary>
        public int weaponLevel;
        public PlayerShip(ScreenManager sman, World w, Vector2 pos) : base(sman)
        {
            world = w;
            Position = pos;
        }
        public override void LoadContent()
        {
            base.LoadContent();
            guns = new Weapon[4];
            guns[0] = new Gun1(screenManager, this);
            guns[1] = new Gun2(screenManager, this);
            guns[2] = new Gun2(screenManager, this, 3);
            guns[3] = new Gun2(screenManager, this, 5);
            for (int i = 0; i < guns.Length; i++)
            {
                guns[i].LoadContent();
            }
            collisionRange = 11;
            bulletCollisionRange = 5;
            drawColor = Color.White;
            spritesheet = TextureBank.load("PlayerSprites", world.Content);
            // Starts on the third column of the first row (x = 64).
            shipSpritesheetLoc = new Rectangle(SHEET_ITEM_SIZE * 2, 0, SHEET_ITEM_SIZE, SHEET_ITEM_SIZE);
            ShipSpeed = 0;
            velocity = Vector2.Zero;
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            animationSwapTimer += elapsed;
            if (animationSwapTimer > ANIMATION_SWAP_DELAY)
            {
                // Alternates between two adjacent cells: x goes from 64 to 96 and back to 64, one
                // swap each time more than ANIMATION_SWAP_DELAY seconds have passed.
                shipSpritesheetLoc.X = shipSpritesheetLoc.X + (animSwapPlus ? 1 : -1) * SHEET_ITEM_SIZE;
                animSwapPlus = !animSwapPlus;
                animationSwapTimer = 0;
            }
            if (velocityDirection.X != 0)
            {
                // At 1/60 s steps this adds about 16.7 per frame, so the speed reaches the cap of
                // 180 from rest in 11 frames.
                vx += SHIP_ACCELERATION * elapsed * velocityDirection.X;
                if (vx > MAX_SHIP_SPEED)
                    vx = MAX_SHIP_SPEED;
                if (vx < -MAX_SHIP_SPEED)
                    vx = -MAX_SHIP_SPEED;
            }
            else if(vx != 0)
            {
                // Braking is five times the acceleration, about 83.3 per frame at 1/60 s. Any
                // speed left within one frame's braking snaps to zero, so 180 becomes 96.7 and
                // then 0 instead of crossing zero.
                vx += (vx < 0 ? 1 : -1) * SHIP_ACCELERATION * 5 * elapsed;
                if (Math.Abs(vx) <= SHIP_ACCELERATION * 5 * elapsed)
                    vx = 0;
            }
            if (velocityDirection.Y != 0)
            {
                vy += SHIP_ACCELERATION * elapsed * velocityDirection.Y;
                if (vy > MAX_SHIP_SPEED)
                    vy = MAX_SHIP_SPEED;
                if (vy < -MAX_SHIP_SPEED)
                    vy = -MAX_SHIP_SPEED;
            }
            else if (vy != 0)
            {
                vy += (vy < 0 ? 1 : -1) * SHIP_ACCELERATION * 5 * elapsed;
                if (Math.Abs(vy) <= SHIP_ACCELERATION * 5 * elapsed)
                    vy = 0;
            }
            // velocity is the product of each axis' direction and speed, so an axis with no input
            // reads zero here even while vx or vy is still braking.
            velocity = velocityDirection * new Vector2(vx, vy);
            pos += new Vector2(vx, vy) * elapsed * World.pixel_scale;
            // The position is kept at or above zero on both axes and no lower than the viewport
            // height.
            if (pos.X < 0)
                pos.X = 0;
            if (pos.Y < 0)
                pos.Y = 0;
            if (pos.Y > screenManager.GraphicsDevice.Viewport.Height)
                pos.Y = screenManager.GraphicsDevice.Viewport.Height;
            // Only the selected gun is updated, and it receives whether the fire input is
            // currently held.
            guns[weaponLevel].UpdateWeapon(gameTime, isShooting);
        }
        public void HandleInput(InputMap input)
        {
            // Both input axes are negated to get the movement direction.
            velocityDirection.X = -input.now.movement;
            velocityDirection.Y = -input.now.wmovement;
            // Each call overwrites the flag, so shooting lasts only while useItem stays set.
            if (input.now.useItem)
            {
                isShooting = true;
                return;
            }
            isShooting = false;
        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            if (isVisible)
            {
                // The origin at the cell centre makes pos the ship's centre; layer depth 0.49999
                // sets where the ship falls among backgrounds sorted by depth.
                world.sman.SpriteBatch.Draw(spritesheet, pos, shipSpritesheetLoc, drawColor, 0, new Vector2(SHEET_ITEM_SIZE / 2, SHEET_ITEM_SIZE / 2), World.pixel_scale, SpriteEffects.None, 0.49999f);
                guns[weaponLevel].Draw(gameTime);
            }
            if (World.SHOWING_HITBOXES)
            {
                    Debug.drawHitRange(collisionRange, pos);
            }
        }
        /// <summary>
        /// Returns the current gun's own list, so changes to it affect that gun's bullets.
        /// </summary>
        public List<Vector4> getBullets()
        {
            return guns[weaponLevel].bullets;
        }
        /// <summary>
        /// Steps to the next gun and moves the bullets already in flight into it, so they keep
        /// being updated and drawn. Stays on the last gun at the cap.
        /// </summary>
        public void levelUp()
        {
            weaponLevel++;
            // At the top level (3) the index goes up to 4 and is clamped back to 3, and the
            // bullets stay where they are.
            if (weaponLevel >= guns.Length)
            {
                weaponLevel = guns.Length - 1;
            }
            else
            {
                for (int i = 0; i < guns[weaponLevel - 1].bullets.Count; i++)
                {
                    guns[weaponLevel].bullets.Add(guns[weaponLevel - 1].bullets[i]);
                }
                guns[weaponLevel - 1].bullets.Clear();
            }
        }
        public void levelDown()
        {
            // Unlike levelUp, stepping down moves no bullets into the lower gun.
            weaponLevel--;
            if (weaponLevel < 0)
            {
                weaponLevel = 0;
            }
        }
    }
}
