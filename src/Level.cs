/*
 * Holds one playable level as a screen: background objects, solid and jump-through rectangles,
 * triangles, updatable objects and particle effects, and runs them each frame. Update turns the
 * frame time into a scaled and clamped step using timeDilation and any sticky friction, and
 * rebuilds GameTime with it. It then updates the updatables either inline or on a worker thread,
 * updates particle effects meanwhile, and waits for the worker before returning. Render draws
 * culled parallax backgrounds, the updatables, an optional collision map and alpha particle
 * effects in one camera-transformed sprite batch. getState and restoreLevelFromState snapshot and
 * restore moving backgrounds and updatables by list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using System.Threading;
using System.Xml.Serialization;

namespace SelvaLix
{
    public class Level : GameScreen
    {
        private List<BackgroundObject> bgObjects;
        private List<CollidableRectangle> rects = new List<CollidableRectangle>();
        /// <summary>
        /// Jump-through rectangles are kept apart from solid ones and show in blue when the
        /// collision map is drawn.
        /// </summary>
        private List<CollidableRectangle> jtrects = new List<CollidableRectangle>();
        private List<CollidableTriangle> tris = new List<CollidableTriangle>();
        private List<UpdatableObject> updatables = new List<UpdatableObject>();
        private List<ParticleEffect> effects = new List<ParticleEffect>();

        /// <summary>
        /// Static, so toggling it with the O key turns timing, the FPS counter, uncapped culling
        /// and the collision map on for every level at once.
        /// </summary>
        public static bool DISPLAYING_DEBUG_DATA = false;
        /// <summary>
        /// Any step at or below this many seconds is replaced by 1 ms in Update, so objects never
        /// receive a zero or near-zero step.
        /// </summary>
        public static float MIN_ELAPSED_GAMETIME = 0.0001f;

        /// <summary>
        /// The adjusted GameTime of the latest running frame; the worker thread reads it instead of
        /// taking a parameter.
        /// </summary>
        public GameTime lastTime;
        public RenderTarget2D renderTarget;
        public List<BackgroundObject> BackgroundObjects
        {
            get { return bgObjects; }
            set { bgObjects = value; }
        }
        public List<CollidableRectangle> Rectangles
        {
            get { return rects; }
            set { rects = value; }
        }
        public List<CollidableRectangle> JumpthroughRectangles
        {
            get { return jtrects; }
            set { jtrects = value; }
        }
        public List<CollidableTriangle> Triangles
        {
            get { return tris; }
            set { tris = value; }
        }
        public List<UpdatableObject> Updatables
        {
            get { return updatables; }
            set { updatables = value; }
        }
        public List<ParticleEffect> ParticleEffects
        {
            get { return effects; }
            set { effects = value; }
        }
        public int Width, Height;
        public string Song;
        public Camera cam { get; set; }
        /// <summary>
        /// Multiplier applied to every step: 1.0 is normal speed and smaller values slow the level.
        /// </summary>
        public double timeDilation = 1.0;
        /// <summary>
        /// Seconds spent updating all updatables in the last frame; it is measured only while debug
        /// data is shown.
        /// </summary>
        public float updateCycleTime;
        public ContentManager Content { get; set; }
        public Texture2D white;
        public string path = "";
        /// <summary>
        /// Despite the name, this holds a running average of frame duration in seconds, not frames
        /// per second.
        /// </summary>
        private float averageFrameRate;
        /// <summary>
        /// Seconds left during which the step is divided by 5; set by applyStickyFriction and
        /// counted down in Update.
        /// </summary>
        private float stickyFrictionTime;
        /// <summary>
        /// Volatile because the worker thread clears it while the main thread spins on it.
        /// </summary>
        public volatile bool updateThreadRunning;
        /// <summary>
        /// True only while the level has focus and is uncovered; cleared when pausing or when
        /// another screen covers it.
        /// </summary>
        public bool isRunning;
        Cue currentlyPlayingMusicTrack;

        public Level()
        {
            // Fades in over one second but leaves in a tenth of a second.
            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.1);
        }
        public override void LoadContent()
        {
            // A ContentManager assigned from outside before loading is kept, and only a missing
            // one is created here.
            if (Content == null)
                Content = new ContentManager(ScreenManager.Game.Services, "Content");

            foreach (UpdatableObject uo in updatables)
            {
                uo.LoadContent();
            }
            // A fresh camera is built on every load, so its zoom and position do not carry over
            // from before.
            cam = new Camera(1f, 0f, Vector2.Zero, this);
            white = TextureBank.load("Other\\White", Content);
        }
        public override void UnloadContent()
        {
            // Each particle effect owns its own content manager, which is unloaded separately from
            // the level's.
            foreach (ParticleEffect pe in effects)
            {
                pe.content.Unload();
            }
            foreach (UpdatableObject uo in updatables)
            {
                uo.UnloadContent();
            }
            foreach (BackgroundObject bg in bgObjects)
            {
                TextureBank.unload(bg.Texture);
            }
            TextureBank.unload(white);
            // The lists are cleared after the unloading, because the loops above need their items
            // to release textures and content.
            Content.Unload();
            if (BackgroundObjects != null)
                BackgroundObjects.Clear();
            if (ParticleEffects != null)
                ParticleEffects.Clear();
            if (Rectangles != null)
                Rectangles.Clear();
            if (Triangles != null)
                Triangles.Clear();
            if (Updatables != null)
                Updatables.Clear();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // The original dilation is kept so the sticky-friction slowdown applies only to this
            // frame's step; it is restored once gameTime has been rebuilt.
            double timeDil = timeDilation;
            // With dilation 1.0 and sticky friction active, dilation becomes 0.2, so a 1/60 s
            // frame advances the level by 1/300 s.
            timeDilation = (stickyFrictionTime > 0) ? timeDilation / 5.0 : timeDilation;
            // Dilation is kept positive so the step cannot become zero or run backwards.
            if (timeDilation <= 0)
                timeDilation = 0.00001f;
            TimeSpan elapsedTime = gameTime.ElapsedGameTime;
            // Fixed-step mode: the real frame time is only used to choose the game's target step,
            // and objects receive that target times dilation.
            if (!Settings.s.isFramerateIndependant)
            {
                // Each frame averages the old value with the new frame time: an average of 0.02 s
                // and a frame of 0.03 s give 0.025 s.
                if (averageFrameRate != 0)
                    averageFrameRate = (averageFrameRate + (float)elapsedTime.TotalSeconds) / 2;
                else
                    averageFrameRate = (float)elapsedTime.TotalSeconds;
                // Once the average frame time reaches Constants.FramerateCutoff, the game targets
                // Constants.MaxTimeStepInterval per frame; otherwise it targets 60 frames a
                // second.
                if (averageFrameRate >= Constants.FramerateCutoff)
                    ScreenManager.Game.TargetElapsedTime = TimeSpan.FromSeconds(Constants.MaxTimeStepInterval);
                else
                    ScreenManager.Game.TargetElapsedTime = TimeSpan.FromSeconds(0.01666666666666666666666666666667);
                elapsedTime = TimeSpan.FromSeconds(ScreenManager.Game.TargetElapsedTime.TotalSeconds * timeDilation);
            }
            else if (Settings.s.isFramerateIndependant)
            {
                // Uses the real frame time times dilation, but a frame longer than both 1/60 s and
                // Constants.MaxTimeStepInterval is capped to MaxTimeStepInterval, so a long hitch
                // cannot throw objects through walls.
                elapsedTime = (gameTime.ElapsedGameTime.TotalSeconds > 0.01666666666666666666666666666667) ? (gameTime.ElapsedGameTime.TotalSeconds > Constants.MaxTimeStepInterval) ? TimeSpan.FromSeconds(Constants.MaxTimeStepInterval * timeDilation) : TimeSpan.FromSeconds(gameTime.ElapsedGameTime.TotalSeconds * timeDilation) : TimeSpan.FromSeconds(gameTime.ElapsedGameTime.TotalSeconds * timeDilation);
            }
            else
            {
                elapsedTime = (gameTime.ElapsedGameTime.TotalSeconds > Constants.MaxTimeStepInterval) ? TimeSpan.FromSeconds(Constants.MaxTimeStepInterval * timeDilation) : TimeSpan.FromSeconds(gameTime.ElapsedGameTime.TotalSeconds * timeDilation);
            }
            // Very small dilations would make tiny steps: 0.00001 times 1/60 s is about 1.7e-7 s,
            // which becomes 0.001 s here.
            if (elapsedTime.TotalSeconds <= MIN_ELAPSED_GAMETIME)
                elapsedTime = TimeSpan.FromMilliseconds(1);
            // A new GameTime replaces the parameter so the camera, updatables, effects and the
            // friction countdown all see the adjusted step, while total time stays unchanged.
            gameTime = new GameTime(gameTime.TotalGameTime, elapsedTime);
            timeDilation = timeDil;

            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                isRunning = true;
                // Stored for UpdateUpdatableObjects, which runs on another thread and cannot take
                // the parameter.
                lastTime = gameTime;
                cam.Update(gameTime);
                if (!Settings.multiThreadedUpdates)
                {
                    if (DISPLAYING_DEBUG_DATA)
                    {
                        Stopwatch UPDATE_CYCLE_TIMER = new Stopwatch();
                        Stopwatch UPDATE_GLOBAL_CYCLE = new Stopwatch();
                        UPDATE_GLOBAL_CYCLE.Start();

                        // The count is read on every pass, so objects added during this loop are
                        // updated in the same frame.
                        for (int i = 0; i < Updatables.Count; i++)
                        {
                            UpdatableObject uo = Updatables[i];
                            UPDATE_CYCLE_TIMER.Start();
                            uo.Update(gameTime);
                            UPDATE_CYCLE_TIMER.Stop();
                            uo.cycleTime = (float)UPDATE_CYCLE_TIMER.Elapsed.TotalSeconds;
                            UPDATE_CYCLE_TIMER.Reset();
                        }
                        UPDATE_GLOBAL_CYCLE.Stop();
                        updateCycleTime = (float)UPDATE_GLOBAL_CYCLE.Elapsed.TotalSeconds;
                        UPDATE_GLOBAL_CYCLE.Reset();
                    }
                    else
                    {
                        for (int i = 0; i < Updatables.Count; i++)
                            Updatables[i].Update(gameTime);
                    }
                }
                else
                {
                    // The flag is set before the thread starts, so the SpinUntil below cannot see
                    // a stale false and return before the worker has begun.
                    updateThreadRunning = true;
                    Thread uotThread = new Thread(UpdateUpdatableObjects);
                    uotThread.Start();
                }
                for (int i = 0; i < effects.Count; i++)
                {
                    ParticleEffect effect = effects[i];
                    // An effect with no particles left is removed, and i steps back so the element
                    // that moved into this slot is not skipped.
                    if (effect.particles.Count <= 0)
                    {
                        effects.Remove(effect);
                        i--;
                        continue;
                    }
                    effect.Update(gameTime);
                }
                // The countdown uses the slowed step: at 60 frames a second with dilation 1,
                // applyStickyFriction(1) takes off 1/300 s per frame and lasts 300 frames, about 5
                // real seconds.
                stickyFrictionTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (stickyFrictionTime < 0)
                    stickyFrictionTime = 0;
                // Blocks until the worker has finished every updatable. In single-threaded mode
                // the flag is already false, so this returns at once, and particle effects run
                // alongside the worker before it.
                SpinWait.SpinUntil(() => !updateThreadRunning);
            }
            else
            {
                isRunning = false;
            }
        }
        /// <summary>
        /// Worker-thread body: it updates every updatable with lastTime, timing them when debug
        /// data is shown, then clears the flag that Update is spinning on.
        /// </summary>
        public void UpdateUpdatableObjects()
        {
            if (DISPLAYING_DEBUG_DATA)
            {
                Stopwatch UPDATE_CYCLE_TIMER = new Stopwatch();
                Stopwatch UPDATE_GLOBAL_CYCLE = new Stopwatch();
                UPDATE_GLOBAL_CYCLE.Start();
                for (int i = 0; i < Updatables.Count; i++)
                {
                    UpdatableObject uo = Updatables[i];
                    UPDATE_CYCLE_TIMER.Start();
                    uo.Update(lastTime);
                    UPDATE_CYCLE_TIMER.Stop();
                    uo.cycleTime = (float)UPDATE_CYCLE_TIMER.Elapsed.TotalSeconds;
                    UPDATE_CYCLE_TIMER.Reset();
                }
                UPDATE_GLOBAL_CYCLE.Stop();
                updateCycleTime = (float)UPDATE_GLOBAL_CYCLE.Elapsed.TotalSeconds;
                UPDATE_GLOBAL_CYCLE.Reset();
            }
            else
            {
                for (int i = 0; i < Updatables.Count; i++)
                    Updatables[i].Update(lastTime);
            }
            // Cleared last, so the main thread resumes only after every object has been updated.
            updateThreadRunning = false;
        }
        public override void HandleInput(InputState input)
        {
            // isRunning is cleared before the pause screen is added, so it reads false from the
            // moment of pausing.
            if (Utils.keyPressed(input, Keys.Escape, ControllingPlayer) || Utils.keyPressed(input, Keys.P, ControllingPlayer) || Utils.buttonPressed(input, Buttons.Start, ControllingPlayer))
            {
                isRunning = false;
                ScreenManager.AddScreen(new PauseMenuScreen(this), ControllingPlayer);
            }
            if (Utils.keyPressed(input, Keys.O, ControllingPlayer))
                DISPLAYING_DEBUG_DATA = !DISPLAYING_DEBUG_DATA;
            // Each press changes zoom by 5%, and plus followed by minus returns to the same zoom.
            if (Utils.keyPressed(input, Keys.OemPlus, ControllingPlayer))
                cam.Zoom *= 1.05f;
            if (Utils.keyPressed(input, Keys.OemMinus, ControllingPlayer))
                cam.Zoom /= 1.05f;
            // Indexes the input arrays with ControllingPlayer.Value, so the screen needs a
            // controlling player here or the nullable access throws.
            InputMapping.getMapFromKeys(input.CurrentKeyboardStates[(int)ControllingPlayer.Value], input.CurrentGamePadStates[(int)ControllingPlayer.Value]);
        }
        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.GraphicsDevice.Clear(Color.Black);

            SpriteBatch batch = this.ScreenManager.SpriteBatch;
            Render(gameTime);
            if (DISPLAYING_DEBUG_DATA)
            {
                batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                // The frame rate is drawn twice: first in black one pixel left and down, then in
                // white at the origin on top, giving a shadow.
                batch.DrawString(this.ScreenManager.Font, Convert.ToString(Math.Max((int)(1 / gameTime.ElapsedGameTime.TotalSeconds) + 1, 0)), new Vector2(-1, 1), Color.Black);
                batch.DrawString(this.ScreenManager.Font, Convert.ToString(Math.Max((int)(1 / gameTime.ElapsedGameTime.TotalSeconds) + 1, 0)), Vector2.Zero, Color.White);
                batch.End();
            }
            if (DISPLAYING_DEBUG_DATA)
            {
                DebugDisplay.drawDebugData(this);
            }
            // While the screen transitions, the back buffer is darkened by the part of
            // TransitionAlpha still missing.
            if (TransitionAlpha < 255)
                this.ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
        public virtual void Render(GameTime gameTime)
        {
            SpriteBatch batch = ScreenManager.SpriteBatch;
            // BackToFront sorting with each background's layer depth set to |Z| decides the draw
            // order, and the camera matrix places everything in world space.
            batch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, SamplerState.AnisotropicClamp, null, null, null, cam.get_transformation(ScreenManager.GraphicsDevice));
            for (int i = 0; i < BackgroundObjects.Count; i++)
            {
                BackgroundObject bg = BackgroundObjects[i];
                // superMinimalist skips all backgrounds; minimalist keeps only those with Z from
                // 0.48 up to but not including 0.6.
                if (Settings.s.superMinimalist)
                    break;
                else if (Settings.s.minimalist && (bg.Z >= 0.6f || bg.Z < 0.48f))
                    continue;
                Vector2 textureSize;
                // This holds half of the scaled size: a 64 px wide texture with XScale -2 gives
                // 64.
                textureSize.X = bg.Texture.Width * Math.Abs(bg.XScale) / 2f;
                textureSize.Y = bg.Texture.Height * Math.Abs(bg.YScale) / 2f;
                Vector2 actualPos;
                // Non-negative Z gets the offset from Utils.getParallax relative to the camera,
                // while negative Z draws at its stored position.
                if (bg.Z >= 0)
                    actualPos = bg.pos + Utils.getParallax(bg.pos, cam.Pos, Math.Abs(bg.Z), 0.5f);
                else
                    actualPos = bg.pos;
                // Horizontal culling against the view, whose half-width is viewport width / zoom /
                // 2: at 1280 px and zoom 2 that is 320 units either side of the camera. Z above
                // 1.7 or debug mode skips culling, and nothing is culled vertically.
                if (actualPos.X + 2 * textureSize.X > cam.Pos.X - ScreenManager.GraphicsDevice.Viewport.Width / cam.Zoom / 2 || bg.Z > 1.7f || Level.DISPLAYING_DEBUG_DATA)
                {
                    if (actualPos.X < cam.Pos.X + ScreenManager.GraphicsDevice.Viewport.Width / cam.Zoom / 2 || bg.Z > 1.7f || Level.DISPLAYING_DEBUG_DATA)
                    {
                        Color clr = Color.White;
                        // Every channel, alpha included, is scaled by Alpha, so an Alpha of 0.5
                        // turns 255 into 127 and the colour is premultiplied for AlphaBlend.
                        clr.R = (byte)(bg.Colour.R * bg.Alpha);
                        clr.G = (byte)(bg.Colour.G * bg.Alpha);
                        clr.B = (byte)(bg.Colour.B * bg.Alpha);
                        clr.A = (byte)(bg.Colour.A * bg.Alpha);
                        // Drawn at pos plus half its size with the origin at the texture centre,
                        // so pos is the top-left corner and rotation turns about the centre.
                        // Negative scales become flips because the draw scale is made positive.
                        batch.Draw(bg.Texture, actualPos + textureSize, null, clr, bg.Rotation, new Vector2(bg.Texture.Width / 2f, bg.Texture.Height / 2f), new Vector2(Math.Abs(bg.XScale), Math.Abs(bg.YScale)), ((bg.XScale < 0 && bg.YScale > 0) ? SpriteEffects.FlipHorizontally : (bg.YScale < 0 && bg.XScale > 0) ? SpriteEffects.FlipVertically : (bg.YScale < 0 && bg.XScale < 0) ? SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically : SpriteEffects.None), Math.Abs(bg.Z));
                    }
                }
            }
            // Updatables draw while this batch is still open.
            for (int k = 0; k < updatables.Count; k++)
            {
                updatables[k].Draw(gameTime);
            }
            // The collision map is also drawn in superMinimalist mode, where it takes the place of
            // the skipped backgrounds.
            if (Settings.s.DRAWING_COLLISION_MAP || Settings.s.superMinimalist || DISPLAYING_DEBUG_DATA)
            {
                for (int r = 0; r < rects.Count; r++)
                {
                    batch.Draw(white, rects[r].checkable, Color.White);
                }
                for (int r = 0; r < JumpthroughRectangles.Count; r++)
                {
                    batch.Draw(white, JumpthroughRectangles[r].checkable, Color.Blue);
                }
            }
            // Only the Alpha and EnlargeOnFadeoutAlpha effects are drawn by this method.
            foreach (ParticleEffect effect in effects)
            {
                if (effect.drawMode == DrawMode.EnlargeOnFadeoutAlpha || effect.drawMode == DrawMode.Alpha)
                    effect.Draw(gameTime);
            }
            batch.End();
        }

        public void Dispose()
        {
            UnloadContent();
        }
        public void endLevel()
        {
            foreach (UpdatableObject uo in updatables)
            {
                uo.EndAudio();
            }
        }
        /// <summary>
        /// Restores by position in the lists: backgrounds with zero velocity are skipped here and
        /// in getState alike, so the nth moving background takes the nth saved entry. Updatables
        /// are matched by index, so the level must hold the same objects in the same order as when
        /// the state was taken.
        /// </summary>
        public void restoreLevelFromState(LevelState state, GameTime gameTime)
        {
            int boffset = 0;
            for (int i = 0; i < BackgroundObjects.Count; i++)
            {
                BackgroundObject bg = BackgroundObjects[i];
                if (bg.VX == 0 && bg.VY == 0)
                    continue;
                ObjectState bos = state.BackgroundObjects[boffset];
                bg.pos = bos.Position;
                bg.VX = bos.VX;
                bg.VY = bos.VY;
                BackgroundObjects[i] = bg;
                boffset++;
            }
            for (int i = 0; i < Updatables.Count; i++)
            {
                UpdatableObject uo = Updatables[i];
                ObjectState os = state.UpdatableObjects[i];
                uo.Position = os.Position;
                uo.VX = os.VX;
                uo.VY = os.VY;
                uo.State = os.state;
                Updatables[i] = uo;
            }
            ObjectState player = state.PlayerState;
            // Particle effects are dropped rather than restored, since getState does not record
            // them.
            ParticleEffects.Clear();
        }
        /// <summary>
        /// Takes a snapshot of moving backgrounds and of every updatable's position, velocity and
        /// state, plus the total game time.
        /// </summary>
        public LevelState getState(GameTime gameTime)
        {
            LevelState state = new LevelState();
            state.BackgroundObjects = new List<ObjectState>();
            state.UpdatableObjects = new List<ObjectState>();
            foreach (BackgroundObject bg in BackgroundObjects)
            {
                if (bg.VX == 0 && bg.VY == 0)
                    continue;
                ObjectState bos = new ObjectState();
                bos.Position = bg.pos;
                bos.VX = bg.VX;
                bos.VY = bg.VY;
                state.BackgroundObjects.Add(bos);
            }
            foreach (UpdatableObject uo in Updatables)
            {
                ObjectState os = new ObjectState();
                os.Position = uo.Position;
                os.VX = uo.VX;
                os.VY = uo.VY;
                os.state = uo.State;
                state.UpdatableObjects.Add(os);
            }
            state.PlayerState = new ObjectState();
            state.TimeTaken = gameTime.TotalGameTime.TotalSeconds;
            return state;
        }

        /// <summary>
        /// Replaces the remaining time instead of adding to it, so a shorter call can cut an
        /// ongoing slowdown short.
        /// </summary>
        public void applyStickyFriction(float sfTimespan)
        {
            stickyFrictionTime = sfTimespan;
        }
    }
}
