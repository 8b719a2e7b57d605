/*
 * Runs one play session as a screen: it keeps a pool-backed list of live enemies topped up to a
 * per-zone count, updates and draws them with the player, and moves to a new zone when the kill
 * quota is met. The static pixel_scale acts as a shared draw scale that enemies read while
 * drawing, so Draw temporarily overwrites it for each layer and restores it afterward. advanceZone
 * turns the live enemies into a background layer in pastEnemies, queues fresh enemies in
 * transitionOnEnemyList, and completeTransition hands them over once transition reaches 1. A death
 * zooms in, explodes the ship, then swaps to a score screen after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;


namespace SelvaLix
{
    /// <summary>
    /// LoadContent must run before Update or Draw, since the player, HUD, effect and render targets
    /// are all created there.
    /// </summary>
    class World : GameScreen
    {
        /// <summary>
        /// Flipped in HandleInput when O is released.
        /// </summary>
        public static bool SHOWING_HITBOXES = false;
        /// <summary>
        /// Rate in pixel_scale units per second at which Update eases pixel_scale toward
        /// pixel_Scale_To; a death multiplies it by 2.2.
        /// </summary>
        public static float ZOOM_RATE = 1;
        public bool isPaused = false;
        /// <summary>
        /// Seconds the zone transition takes; with 2, a 0.016 s frame adds 0.008 to transition, so
        /// about 125 frames.
        /// </summary>
        public static float TRANSITION_TIME = 2f;
        public bool isTransitioning = false;
        /// <summary>
        /// Goes from 0 to 1 during a zone transition and drives both the fades and the draw scales
        /// of the incoming and outgoing enemies.
        /// </summary>
        public float transition = 0;


        Effect blurEffect;

        /// <summary>
        /// Enemies of the current zone, updated at full speed and topped up to enemiesToSpawn
        /// whenever no transition is running.
        /// </summary>
        public List<Enemy> enemies = new List<Enemy>();
        /// <summary>
        /// Enemies handed back through removeEnemy; getEnemy reuses them from the end before it
        /// builds new ones.
        /// </summary>
        List<Enemy> enemyPool = new List<Enemy>();

        /// <summary>
        /// One list per finished zone, oldest first; the capacity of 10 is only the starting size,
        /// so the list still grows past it.
        /// </summary>
        public List<List<Enemy>> pastEnemies = new List<List<Enemy>>(10);

        public PlayerShip player = null;
        public ScreenManager sman;
        public ContentManager Content = null;

        public Texture2D white;
        public Texture2D vignette;
        public Texture2D circle;
        public Texture2D circleOutline;

        Rectangle fullscreen;

        /// <summary>
        /// Shared draw scale; Update eases it toward pixel_Scale_To and Draw swaps it per layer.
        /// </summary>
        public static float pixel_scale = 6.2f;

        InputMap lastInput;

        ProgressHUD hud;

        public List<Enemy> transitionOnEnemyList = new List<Enemy>();
        public List<Enemy> transitionOffEnemyList = new List<Enemy>();
        
        Color whiteOverlay = new Color(160, 160, 160, 160);
        Color transitionColor = Color.White;


        /// <summary>
        /// Starts at 1 and rises by one each zone; getEnemy uses it as the upper bound of the
        /// random type.
        /// </summary>
        public int enemyTypesAvaliable = 1;

        RenderTarget2D backgroundEnemiesRT;
        RenderTarget2D bgRT2;

        public float pixel_Scale_To = pixel_scale;

        /// <summary>
        /// enemiesToSpawn grows by 4 and enemiesToKill by 10 each zone; killedThisZone resets to 0.
        /// </summary>
        public int enemiesToSpawn = 6;
        public int enemiesToKill = 20;
        public int totalKilled = 0;
        int killedThisZone = 0;
        int zoneNumber = 0;

        /// <summary>
        /// Set once health reaches 0; from then on, enemies, player and transitions stop updating
        /// while the zoom and the explosion go on.
        /// </summary>
        bool isShowingDeathEffect = false;
        bool exitingWorld = false;
        /// <summary>
        /// Seconds between the ship exploding and the switch to the score screen.
        /// </summary>
        float exitWorldTimer = 4f;

        public World(ScreenManager screenManager)
        {
            this.sman = screenManager;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            Content = ScreenManager.Game.Content;
            // A death leaves the shared scale zoomed in and the zoom rate raised, so every run
            // starts again from the first values.
            pixel_scale = pixel_Scale_To = 6.2f;
            ZOOM_RATE = 1;

            ControllingPlayer = this.ScreenManager.controllingPlayer;
            player = new PlayerShip(sman, this, new Vector2(200, 200));
            player.LoadContent();
            // Enemies share the player's sprite sheet, so this must follow player.LoadContent.
            Enemy.spritesheet = player.spritesheet;


            white = TextureBank.load("Other\\white", Content);
            vignette = TextureBank.load("Other\\Vignette", Content);
            fullscreen = new Rectangle(0, 0, sman.GraphicsDevice.Viewport.Width, sman.GraphicsDevice.Viewport.Height);


            hud = new ProgressHUD();

            // Needs player.spritesheet, so the HUD is set up after the player loads.
            hud.initHUD(player.spritesheet, this);
            blurEffect = this.Content.Load<Effect>("GaussBlur");
            blurEffect.CurrentTechnique = blurEffect.Techniques["SmoothGaussBlur"];

            // Sized to the viewport at load time; the past-enemy layers are drawn into
            // backgroundEnemiesRT through the blur effect.
            backgroundEnemiesRT = new RenderTarget2D(sman.GraphicsDevice, sman.GraphicsDevice.Viewport.Width, sman.GraphicsDevice.Viewport.Height);
            bgRT2 = new RenderTarget2D(sman.GraphicsDevice, sman.GraphicsDevice.Viewport.Width, sman.GraphicsDevice.Viewport.Height);
        }

       
        public override void UnloadContent()
        {
            base.UnloadContent();
            backgroundEnemiesRT.Dispose();
            bgRT2.Dispose();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // While paused, nothing advances: not the zoom, the exploder or the exit timer.
            if (!isPaused)
            {
                if (exitingWorld)
                {
                    // Counts down only after the death explosion has set exitingWorld.
                    exitWorldTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (exitWorldTimer <= 0)
                    {
                        this.ExitScreen();
                        // The score text takes totalKilled and zoneNumber as they stand at this
                        // moment.
                        sman.AddScreen(new PressStartScreen(totalKilled + " Abstract Shapes in " + zoneNumber + " Zones, Liberated for your Survival"), sman.controllingPlayer);
                    }
                }

                if (!isShowingDeathEffect)
                {
                    if (isTransitioning)
                    {
                        transition += (float)(gameTime.ElapsedGameTime.TotalSeconds / TRANSITION_TIME);

                        if (transition >= 1)
                        {
                            isTransitioning = false;
                            completeTransition();
                        }
                        else
                        {

                            // Incoming enemies fade in twice as fast as the transition runs, so
                            // they are fully opaque by the halfway point; at transition 0.25 the
                            // channel is (byte)(0.5*255) = 127.
                            transitionColor.R = transitionColor.G = transitionColor.B = transitionColor.A = (byte)(Math.Min(transition * 2, 1) * 255);
                            // Scaling elapsed time by transition makes incoming enemies start
                            // almost still and reach full speed at the end.
                            GameTime internalTime = new GameTime(gameTime.TotalGameTime, TimeSpan.FromSeconds(gameTime.ElapsedGameTime.TotalSeconds * transition));
                            for (int i = 0; i < transitionOnEnemyList.Count; i++)
                            {
                                transitionOnEnemyList[i].drawColor = transitionColor;
                                transitionOnEnemyList[i].Update(internalTime);
                            }

                            // Outgoing enemies fade out linearly; at transition 0.25 the channel
                            // is (byte)(0.75*255) = 191. They are not updated here, because they
                            // already sit in pastEnemies and are updated there.
                            transitionColor.R = transitionColor.G = transitionColor.B = transitionColor.A = (byte)((1 - transition) * 255);
                            for (int i = 0; i < transitionOffEnemyList.Count; i++)
                            {
                                transitionOffEnemyList[i].drawColor = transitionColor;
                            }
                        }
                    }

                    // Also runs in the frame where completeTransition has just moved the incoming
                    // enemies into the list, so it only fills whatever gap is left.
                    if (!isTransitioning)
                    {
                        while (enemies.Count < enemiesToSpawn)
                        {
                            Enemy e = getEnemy();
                            // New enemies appear just off the right edge, up to 600 px past it, at
                            // a random height.
                            e.pos = new Vector2(sman.GraphicsDevice.Viewport.Width + (float)((Utils.random.NextDouble()) * 600), (int)(Utils.random.NextDouble() * sman.GraphicsDevice.Viewport.Height));
                            enemies.Add(e);
                        }
                    }


                    for (int i = 0; i < enemies.Count; i++)
                    {

                        enemies[i].Update(gameTime);
                    }


                    player.Update(gameTime);

                    if (pastEnemies.Count > 0)
                    {
                        int multiplier = 0;
                        // Newest layer first: its elapsed time is divided by 1, the next by 2, and
                        // so on, so older layers move more slowly; with three layers the oldest
                        // runs at a third of the speed.
                        for (int i = pastEnemies.Count - 1; i >= 0; i--)
                        {

                            GameTime internalTime = new GameTime(gameTime.TotalGameTime, TimeSpan.FromSeconds(gameTime.ElapsedGameTime.TotalSeconds / (multiplier + 1)));

                            List<Enemy> list = pastEnemies[i];

                            for (int q = 0; q < list.Count; q++)
                            {
                                list[q].Update(internalTime);
                            }
                            multiplier++;

                        }
                    }

                }
                TextureExploder.Update(gameTime);

                bool zoomFinished = false;
                // Steps pixel_scale toward the target and snaps it there on overshoot; from 6.2 to
                // 5.58 at ZOOM_RATE 1, this takes about 0.62 s.
                if (pixel_scale != pixel_Scale_To)
                {
                    bool isDecreasing = pixel_scale > pixel_Scale_To;
                    pixel_scale += (isDecreasing ? -1 : 1) * (float)gameTime.ElapsedGameTime.TotalSeconds * ZOOM_RATE;
                    if (isDecreasing ? (pixel_Scale_To > pixel_scale) : (pixel_scale > pixel_Scale_To))
                    {
                        pixel_scale = pixel_Scale_To;
                        zoomFinished = true;
                    }
                }
                // zoomFinished is only true on the frame of the snap, so the explosion fires once,
                // when the death zoom to 10 ends.
                if (zoomFinished && isShowingDeathEffect)
                {
                    TextureExploder.explodeTexture(player.spritesheet, player.pos, player.shipSpritesheetLoc);
                    player.isVisible = false;
                    exitingWorld = true;
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (!isPaused)
            {
                // The return skips the rest of the input for the frame in which the game pauses.
                if (Utils.keyPressed(input, Keys.P, sman.controllingPlayer) || Utils.keyPressed(input, Keys.Escape, sman.controllingPlayer))
                {
                    isPaused = true;
                    return;
                }
                // Reacts on release: the key was down last frame and is up now.
                if (input.CurrentKeyboardStates[(int)this.ScreenManager.controllingPlayer].IsKeyUp(Keys.O) && input.LastKeyboardStates[(int)this.ScreenManager.controllingPlayer].IsKeyDown(Keys.O))
                {
                    SHOWING_HITBOXES = !SHOWING_HITBOXES;
                }

                if (input.CurrentKeyboardStates[(int)this.ScreenManager.controllingPlayer].IsKeyUp(Keys.R) && input.LastKeyboardStates[(int)this.ScreenManager.controllingPlayer].IsKeyDown(Keys.R))
                {
                    player.drawColor = Color.White;
                }
                if (Utils.keyPressed(input, Keys.L, sman.controllingPlayer))
                {
                    advanceZone();
                }
                // Keyboard and gamepad state for the controlling player are merged into one
                // InputMap, which the player then reads.
                lastInput = InputMapping.getMapFromKeys(input.CurrentKeyboardStates[(int)ControllingPlayer], input.CurrentGamePadStates[(int)ControllingPlayer]);

                player.HandleInput(lastInput);
            }
            else
            {
                if (Utils.keyPressed(input, Keys.P, sman.controllingPlayer) || Utils.keyPressed(input, Keys.Escape, sman.controllingPlayer))
                {
                    isPaused = false;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);


            sman.SpriteBatch.Begin();

            sman.SpriteBatch.Draw(vignette, fullscreen, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, .999f);

            sman.SpriteBatch.End();


            // In Deferred mode, sprites are only sent to the device at End, after the render
            // target has been set, so the blurred layers land in backgroundEnemiesRT.
            sman.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, blurEffect);
            sman.GraphicsDevice.SetRenderTarget(backgroundEnemiesRT);
            backgroundEnemiesRT.GraphicsDevice.Clear(Color.Transparent);

            float temp = pixel_scale;
            // Each layer shrinks by a factor of 0.8 from a start of 0.94 times the scale; with 6.2
            // the newest layer draws at 4.66, the next at 3.73.
            float storedPixelSize = .94f * temp;
            float px = .8f;
            if (pastEnemies.Count > 0)
            {
                for (int i = pastEnemies.Count - 1; i >= 0; i--)
                {
                    storedPixelSize *= px;
                    pixel_scale = storedPixelSize;
                    List<Enemy> list = pastEnemies[i];

                    for (int q = 0; q < list.Count; q++)
                    {
                        list[q].Draw(gameTime);
                    }

                }
            }
            // Restores the shared scale so the rest of Draw and the next Update see the true
            // value.
            pixel_scale = temp;
            sman.SpriteBatch.End();

            sman.GraphicsDevice.SetRenderTarget(null);
            // In Deferred mode, draw order follows call order, so the layer depth values given
            // below do not reorder these sprites.
            sman.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null);

            sman.SpriteBatch.Draw(vignette, fullscreen, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, .999f);

            sman.SpriteBatch.Draw(backgroundEnemiesRT, Vector2.Zero, null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, .8f);

            // A translucent grey wash drawn over the blurred background layer.
            sman.SpriteBatch.Draw(vignette, fullscreen, null, whiteOverlay, 0, Vector2.Zero, SpriteEffects.None, .79f);
            player.Draw(gameTime);

            if (isTransitioning)
            {
                temp = pixel_scale;
                // Incoming enemies start large and shrink to normal; at transition 0 the scale is
                // temp plus 3.8, and at 0.5 it is temp plus 1.9.
                pixel_scale = ((1 - transition) * 3.8f) + temp;
                for (int i = 0; i < transitionOnEnemyList.Count; i++)
                {
                    transitionOnEnemyList[i].Draw(gameTime);
                }
                // Outgoing enemies grow from 0.94 times temp to temp; they are also in
                // pastEnemies, so they show in the blurred layer as well.
                pixel_scale = (1 - (1 - transition) * .06f) * temp;

                for (int i = 0; i < transitionOffEnemyList.Count; i++)
                {
                    transitionOffEnemyList[i].Draw(gameTime);
                }
                pixel_scale = temp;
            }
            if (enemies.Count > 0)
            {
                for (int i = 0; i < enemies.Count; i++)
                {
                    enemies[i].Draw(gameTime);
                }
            }

            TextureExploder.Draw(gameTime, sman.SpriteBatch);
            hud.Draw(gameTime);

            if (isPaused)
            {
                sman.SpriteBatch.Draw(white, fullscreen, null, new Color(0, 0, 0, 120), 0, Vector2.Zero, SpriteEffects.None, .1f);
                sman.SpriteBatch.DrawString(ScreenManager.Font, "Paused", new Vector2(0, 400), Color.White, 0f, Vector2.Zero, 1, SpriteEffects.None, .001f);
            }
            sman.SpriteBatch.End();

        }


        /// <summary>
        /// Each hit takes one health point; at 0 or below, the zoom target jumps to 10 and the zoom
        /// speeds up, which leads to the death sequence in Update.
        /// </summary>
        public void playerHit()
        {
            Console.WriteLine("PlayerHit!");
            player.health -= 1;
            if (player.health <= 0)
            {
                isShowingDeathEffect = true;
                pixel_Scale_To = 10f;
                ZOOM_RATE *= 2.2f;
            }
            hud.health = player.health / PlayerShip.MAX_HEALTH;
        }

        public void removeEnemy(Enemy e)
        {
            enemyPool.Add(e);
            enemies.Remove(e);
        }

        /// <summary>
        /// Builds a new enemy only when the pool is empty; a reused enemy keeps its type and
        /// whatever state it had when it was removed, and the caller sets its position.
        /// </summary>
        public Enemy getEnemy()
        {
            if (enemyPool.Count <= 0)
            {
                Console.WriteLine("Enemy Pool Empty on Assignment");
                // enemyType falls in 1..enemyTypesAvaliable, since each zone adds one type. It is
                // 0 only if NextDouble returns exactly 0. Values above 10, and 0, take the default
                // branch.
                int enemyType = (int)Math.Ceiling((Utils.random.NextDouble() * enemyTypesAvaliable));

                Enemy newEnemy;
                switch (enemyType)
                {
                    case 1:
                        newEnemy = new Enemy(ScreenManager, this, Vector2.Zero);
                        break;
                    case 2:
                    case 3:
                    case 4:
                        newEnemy = new ShootingEnemy(ScreenManager, this, Vector2.Zero);
                        break;
                    case 5:
                    case 6:
                        newEnemy = new WaveShotEnemy(ScreenManager, this, Vector2.Zero);
                        break;
                    case 7:
                    case 8:
                        newEnemy = new SeekerShotEnemy(ScreenManager, this, Vector2.Zero);
                        break;
                    case 9:
                    case 10:
                        newEnemy = new StrongEnemy(ScreenManager, this, Vector2.Zero);
                        break;
                    default:
                        // Beyond zone 9, the fallback type is StrongEnemy instead of the basic
                        // Enemy.
                        if (zoneNumber <= 9)
                        {
                            newEnemy = new Enemy(ScreenManager, this, Vector2.Zero);
                        }
                        else
                        {
                            newEnemy = new StrongEnemy(ScreenManager, this, Vector2.Zero);
                        }
                        break;
                }
                // Content is loaded once, when the enemy is built, and pooled enemies keep it.
                newEnemy.LoadContent();

                enemyPool.Add(newEnemy);
            }

            // Takes the most recently pooled enemy.
            Enemy e = enemyPool[enemyPool.Count() - 1];
            enemyPool.Remove(e);
            return e;
        }
        public void advanceZone()
        {
            // Aims the zoom at 90% of the current scale, for example from 6.2 down to 5.58.
            pixel_Scale_To = pixel_scale / 3f * 2.7f;
            enemiesToSpawn += 4;
            killedThisZone = 0;
            enemiesToKill += 10;
            enemyTypesAvaliable++;
            zoneNumber++;

            // The new layer is filled in the same order as enemies, so index i in the loop points
            // to the enemy that was just added.
            pastEnemies.Add(new List<Enemy>(enemies.Count));
            for (int i = 0; i < enemies.Count; i++)
            {
                // Moves each enemy's sprite source up one sheet row for its background look.
                enemies[i].ssLocation.Y -= PlayerShip.SHEET_ITEM_SIZE;
                pastEnemies[pastEnemies.Count - 1].Add(enemies[i]);
                transitionOffEnemyList.Add(enemies[i]);
                pastEnemies[pastEnemies.Count - 1][i].isLoopMode = true;
            }
            enemies.Clear();

            // Spawns half the new kill quota; after the first zone, enemiesToKill is 30, so 15
            // enemies are placed 900 to 1500 px right of the player.
            for (int i = 0; i < enemiesToKill / 2; i++)
            {
                Enemy e = getEnemy();
                e.pos = new Vector2(player.pos.X + 900 + (float)((Utils.random.NextDouble()) * 600), (int)(Utils.random.NextDouble() * sman.GraphicsDevice.Viewport.Height));
                transitionOnEnemyList.Add(e);
            }
            // The player levels up in zones 3, 6, 9 and so on.
            if (zoneNumber % 3 == 0)
            {
                player.levelUp();
            }
            isTransitioning = true;
            transition = 0;
        }

        public void enemyKilled()
        {
            killedThisZone++;
            // Progress is the fraction of the quota killed; 10 of 20 gives 0.5, and reaching 20 of
            // 20 advances the zone, which resets killedThisZone.
            hud.progress = killedThisZone / (float)enemiesToKill;
            if (hud.progress >= 1)
            {
                advanceZone();
                hud.progress = 0;
            }
            totalKilled++;
        }
        /// <summary>
        /// Incoming enemies join the active list and both transition lists are emptied; the
        /// outgoing enemies stay only in pastEnemies.
        /// </summary>
        public void completeTransition()
        {

            for (int i = 0; i < transitionOnEnemyList.Count; i++)
            {
                enemies.Add(transitionOnEnemyList[i]);
            }
            transitionOnEnemyList.Clear();
            transitionOffEnemyList.Clear();
        }

    }

    /// <summary>
    /// Draws a kill-progress bar at the top left and a health bar at the top right, each over a
    /// frame three sheet cells wide; initHUD must run before Draw.
    /// </summary>
    class ProgressHUD
    {
        Texture2D spritesheet;
        World world;

        Rectangle ssHudLocation;
        Rectangle ssHealthLocation;

        Rectangle progressBar;
        Rectangle healthBar;
        Vector2 healthBarDrawPos;

        Color barColor = new Color(80, 169, 197, 255);

        /// <summary>
        /// Float from 0-1 representing how full the progress bar is, 0 is empty 1 is full
        /// </summary>
        public float progress = 0f;
        /// <summary>
        /// Fraction of health, from 0 to 1, as set by playerHit.
        /// </summary>
        public float health = 1f;

        public static float HUD_SCALE = 3.0f;
        public ProgressHUD()
        {

        }

        public void initHUD(Texture2D ssheet, World w)
        {
            spritesheet = ssheet;
            this.world = w;


            // Both frames come from the sheet's second row; the health frame starts three cells to
            // the right of the progress frame.
            ssHudLocation = new Rectangle(0, PlayerShip.SHEET_ITEM_SIZE, PlayerShip.SHEET_ITEM_SIZE * 3, PlayerShip.SHEET_ITEM_SIZE);
            ssHealthLocation = new Rectangle(PlayerShip.SHEET_ITEM_SIZE * 3, PlayerShip.SHEET_ITEM_SIZE, PlayerShip.SHEET_ITEM_SIZE * 3, PlayerShip.SHEET_ITEM_SIZE);

            progressBar = new Rectangle((int)(HUD_SCALE * 4), (int)(((PlayerShip.SHEET_ITEM_SIZE / 2) - 4) * HUD_SCALE), 0, (int)(HUD_SCALE * 6)); //GIving the width 0 for now, it will be set in Draw
            healthBar = new Rectangle(w.sman.GraphicsDevice.Viewport.Width - (int)(PlayerShip.SHEET_ITEM_SIZE * 3 * HUD_SCALE), (int)(((PlayerShip.SHEET_ITEM_SIZE / 2) - 4) * HUD_SCALE), 0, (int)(HUD_SCALE * 6)); //GIving the width 0 for now, it will be set in Draw
            // Right-aligns the health frame: the viewport width minus three cells at HUD scale.
            healthBarDrawPos = new Vector2(w.sman.GraphicsDevice.Viewport.Width - PlayerShip.SHEET_ITEM_SIZE * 3 * HUD_SCALE, 0);
        }
        public void Draw(GameTime gameTime)
        {
            // A full bar is 3*SHEET_ITEM_SIZE*HUD_SCALE pixels wide, matching the frame; progress
            // 0.5 fills half of it.
            progressBar.Width = (int)(progress * (PlayerShip.SHEET_ITEM_SIZE * 3 * HUD_SCALE));
            healthBar.Width = (int)(health * (PlayerShip.SHEET_ITEM_SIZE * 3 * HUD_SCALE));

            // Drawn inside World's Deferred batch, so each bar appears over its frame because it
            // is drawn later.
            world.sman.SpriteBatch.Draw(spritesheet, Vector2.Zero, ssHudLocation, Color.White, 0f, Vector2.Zero, HUD_SCALE, SpriteEffects.None, .01f);


            world.sman.SpriteBatch.Draw(world.white, progressBar, null, barColor, 0, Vector2.Zero, SpriteEffects.None, .02f);


            world.sman.SpriteBatch.Draw(spritesheet, healthBarDrawPos, ssHealthLocation, Color.White, 0f, Vector2.Zero, HUD_SCALE, SpriteEffects.None, .01f);


            world.sman.SpriteBatch.Draw(world.white, healthBar, null, Color.Red, 0, Vector2.Zero, SpriteEffects.None, .02f);
        }
    }
}
