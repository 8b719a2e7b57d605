/*
 * Checks Animation frame stepping and sheet slicing, ParticleEffect spawning, fading, shrinking
 * and colour clamping, Camera shake and zoom easing, and how a Level saves and restores its state.
 * Frame is a fixed 0.05 s step for plain updates. Checks that need a level build a GameHost with
 * the sample level and wait until it is the top screen. Pixel checks draw into a small render
 * target and read it back.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace SelvaLix.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Shared by several checks as one ordinary update of 0.05 s.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.05));

        [Fact]
        public void AnimationsLoopPlayOnceOrReverseAndCutFramesFromEveryRow()
        {
            using (GameHost host = new GameHost())
            {
                // 512x128 with 64x64 frames: 16 frames in two rows of eight.
                Texture2D sheet = new Texture2D(host.Game.GraphicsDevice, 512, 128);
                Animation loop = new Animation(sheet, 64, 64);
                Assert.Equal(16u, loop.numberOfFrames);
                // The assert expects one frame per 0.05 s update: 17 steps pass frame 15, wrap to
                // 0 and land on 1.
                for (int i = 0; i < 17; i++)
                    loop.Update(Frame);
                Assert.Equal(1u, loop.currentFrameIndex);

                // Without looping, 20 updates overrun the 16 frames. The animation is expected to
                // stop on frame 15 and report finished until Reset returns it to 0.
                Animation once = new Animation(sheet, 64, 64) { isLooping = false };
                for (int i = 0; i < 20; i++)
                    once.Update(Frame);
                Assert.True(once.isFinished);
                Assert.Equal(15u, once.currentFrameIndex);
                once.Reset();
                Assert.Equal(0u, once.currentFrameIndex);

                // Reversed, the first update steps back from 0 to 15; without looping, it then
                // runs down and finishes on frame 0.
                Animation reversed = new Animation(sheet, 64, 64) { isReversed = true };
                reversed.Update(Frame);
                Assert.Equal(15u, reversed.currentFrameIndex);
                reversed.isLooping = false;
                for (int i = 0; i < 20; i++)
                    reversed.Update(Frame);
                Assert.True(reversed.isFinished);
                Assert.Equal(0u, reversed.currentFrameIndex);

                // Frame 9 is the second cell of the second row.
                Color[] pixels = new Color[512 * 128];
                // Index 64 * 512 + 64 is pixel (64, 64), the top-left of the cell in row 1, column
                // 1; with eight frames per row, 9 / 8 = 1 and 9 % 8 = 1.
                pixels[64 * 512 + 64] = Color.Red;
                sheet.SetData(pixels);
                RenderTarget2D target = new RenderTarget2D(host.Game.GraphicsDevice, 64, 64);
                host.Game.GraphicsDevice.SetRenderTarget(target);
                // Cleared to transparent, so drawn[0] is red only if the cell's top-left pixel
                // lands at the target's origin.
                host.Game.GraphicsDevice.Clear(Color.Transparent);
                SpriteBatch batch = new SpriteBatch(host.Game.GraphicsDevice);
                batch.Begin();
                loop.DrawAtFrame(9, batch, Vector2.Zero, Vector2.One, SpriteEffects.None, Color.White, 0);
                batch.End();
                host.Game.GraphicsDevice.SetRenderTarget(null);
                Color[] drawn = new Color[64 * 64];
                target.GetData(drawn);
                Assert.Equal(Color.Red, drawn[0]);
            }
        }

        [Fact]
        public void AParticleBurstSpawnsMovesFadesAndIsDroppedOnceEmpty()
        {
            using (GameHost host = new GameHost("Levels/Sample.xml"))
            {
                Level level = host.WaitForLevel();
                // With minParticles 12 and maxParticles 13, the asserts expect exactly 12
                // particles, each starting white and losing 1 per second in every channel.
                ParticleEffect effect = new ParticleEffect(host.Screens, new Vector2(100, 100), new Vector2(10, 0), "Other/Circle")
                {
                    minParticles = 12, maxParticles = 13, minVelocity = new Vector2(50, 50), Colour = Color.White,
                    colourDecay = new Vector4(-1, -1, -1, -1), drawMode = DrawMode.Alpha,
                };
                effect.LoadContent();
                effect.createPartcles();
                Assert.Equal(12, effect.particles.Count);
                Vector2 start = effect.particles[0].postion;

                // Half a second at -1 per second leaves alpha 0.5, and the particles have moved
                // away from their spawn point.
                effect.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
                Assert.Equal(12, effect.particles.Count);
                Assert.Equal(0.5f, effect.particles[0].a, 3);
                Assert.NotEqual(start, effect.particles[0].postion);

                // Every particle is black and clear after one more half second: all leave at once.
                effect.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
                Assert.Empty(effect.particles);

                // Handed to the level while empty, the effect is expected to be dropped from
                // ParticleEffects within two frames.
                level.ParticleEffects.Add(effect);
                host.Step(2);
                Assert.Empty(level.ParticleEffects);

                // The burst shrinks once a frame, not once a particle: from scale 1 at -1 a
                // second, all twelve live through half a second.
                ParticleEffect shrinking = new ParticleEffect(host.Screens, new Vector2(100, 100), Vector2.Zero, "Other/Circle")
                {
                    minParticles = 12, maxParticles = 13, Colour = Color.White, scaleChange = -1, drawMode = DrawMode.Alpha,
                };
                shrinking.LoadContent();
                shrinking.createPartcles();
                // At scale 1 shrinking by 1 per second, 0.5 s leaves 0.5 for all twelve particles,
                // so none are lost.
                shrinking.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
                Assert.Equal(12, shrinking.particles.Count);
                // Another 0.6 s takes the scale to -0.1, and every particle is expected gone in
                // this single update.
                shrinking.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.6)));
                Assert.Empty(shrinking.particles);

                // A channel that brightens past 1 draws at full white, not wrapped round to grey.
                ParticleEffect bright = new ParticleEffect(host.Screens, new Vector2(32, 32), Vector2.Zero, "Other/Circle")
                {
                    minParticles = 1, maxParticles = 2, Colour = Color.White, colourDecay = new Vector4(1, 1, 1, 1), drawMode = DrawMode.Alpha,
                };
                bright.LoadContent();
                bright.createPartcles();
                // A gain of +1 per second over half a second asks for channels of 1.5, above the 1
                // that full white needs.
                bright.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
                RenderTarget2D target = new RenderTarget2D(host.Game.GraphicsDevice, 64, 64);
                host.Game.GraphicsDevice.SetRenderTarget(target);
                // A black background means anything short of full white in every channel fails the
                // check at (32, 32), the effect's position.
                host.Game.GraphicsDevice.Clear(Color.Black);
                host.Screens.SpriteBatch.Begin();
                bright.Draw(Frame);
                host.Screens.SpriteBatch.End();
                host.Game.GraphicsDevice.SetRenderTarget(null);
                Color[] pixel = new Color[1];
                target.GetData(0, new Rectangle(32, 32, 1, 1), pixel, 0, 1);
                Assert.Equal(Color.White, pixel[0]);
            }
        }

        [Fact]
        public void TheCameraShakesEasesItsZoomAndCentresItsPosition()
        {
            using (GameHost host = new GameHost("Levels/Sample.xml"))
            {
                Level level = host.WaitForLevel();
                // Built at zoom 1 with a zero position; the asserts expect Pos at (640, 400), and
                // that point to map onto itself.
                Camera cam = new Camera(1f, 0f, Vector2.Zero, level);
                Assert.Equal(new Vector2(640, 400), cam.Pos);
                Assert.Equal(new Vector2(640, 400), Vector2.Transform(new Vector2(640, 400), cam.get_transformation(host.Game.GraphicsDevice)));
                cam.Zoom = 2;
                // At zoom 2 around (640, 400), the point (740, 500) is 100 right and 100 down,
                // doubled to 200: (840, 600).
                Assert.Equal(new Vector2(840, 600), Vector2.Transform(new Vector2(740, 500), cam.get_transformation(host.Game.GraphicsDevice)));
                cam.Zoom = 1;

                // A seeded Random makes the shake's offsets repeatable.
                cam.random = new Random(3);
                cam.shake(1, 2);
                Assert.True(cam.shaking);
                // Up to 100 updates of 0.05 s, 5 s in all; the shake must end within that time and
                // leave Pos off the centre.
                for (int i = 0; i < 100 && cam.shaking; i++)
                    cam.Update(Frame);
                Assert.False(cam.shaking);
                Assert.NotEqual(new Vector2(640, 400), cam.Pos);

                // The target is relative: 1.5 at zoom 2 eases up to 3, then 0.5 eases down to 1.5.
                Settings.s.screenstretchMode = true;
                cam.Zoom = 2;
                float last = cam.Zoom;
                foreach (float factor in new[] { 1.5f, 0.5f })
                {
                    float target = cam.Zoom * factor;
                    cam.ZoomBy(factor, 2);
                    // 300 frames of 1/60 s, 5 s in all, each checked to move the zoom only in the
                    // target's direction.
                    for (int i = 0; i < 300; i++)
                    {
                        cam.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)));
                        Assert.True(factor > 1 ? cam.Zoom >= last : cam.Zoom <= last);
                        last = cam.Zoom;
                    }
                    // Compared to two decimal places.
                    Assert.Equal(target, cam.Zoom, 2);
                }
                // Once the target is reached, a further update leaves the zoom unchanged.
                cam.Update(Frame);
                Assert.Equal(last, cam.Zoom);

                Settings.s.screenstretchMode = false;
                // With screenstretchMode off, ZoomBy is expected to have no effect: the zoom stays
                // at its last value.
                cam.ZoomBy(2, 1);
                cam.Update(Frame);
                Assert.Equal(last, cam.Zoom);
                Settings.s.screenstretchMode = true;
            }
        }

        [Fact]
        public void ALevelStateRestoresMovingObjectsAndPlacementsBecomeBackgroundObjects()
        {
            using (GameHost host = new GameHost("Levels/Sample.xml"))
            {
                Level level = host.WaitForLevel();
                // A placement at (10, 20) with scales 2 and 3 and Z 0.4; the asserts expect alpha
                // 1 and white by default.
                BackgroundObject moving = new SpritePlacementData(new Vector2(10, 20), new Vector2(2, 3), 0.4f, 5).BackgroundObjectVersion;
                Assert.Equal(new Vector2(10, 20), moving.pos);
                Assert.Equal(2f, moving.XScale);
                Assert.Equal(3f, moving.YScale);
                Assert.Equal(0.4f, moving.Z);
                Assert.Equal(1f, moving.Alpha);
                Assert.Equal(Color.White, moving.Colour);
                // BackgroundObject is a struct, so moving is a copy. Setting VX here and adding it
                // puts it at index 3, and the state is expected to save only this one.
                moving.VX = 5;
                moving.Texture = level.BackgroundObjects[0].Texture;
                level.BackgroundObjects.Add(moving);
                UpdatableObject thing = new UpdatableObject(host.Screens) { Position = new Vector2(1, 2), VX = 3, State = 4 };
                level.Updatables.Add(thing);

                // A total game time of 12 s is expected back as TimeTaken.
                LevelState state = level.getState(new GameTime(TimeSpan.FromSeconds(12), TimeSpan.Zero));
                Assert.Single(state.BackgroundObjects);
                Assert.Equal(12, state.TimeTaken);

                // moving is a copy, so the new position reaches the level only when written back
                // into slot 3.
                moving.pos = new Vector2(99, 99);
                level.BackgroundObjects[3] = moving;
                // Changed after the snapshot so that the restore has something to undo.
                thing.Position = Vector2.Zero;
                thing.State = 0;
                // A live effect that the restore is expected to clear.
                level.ParticleEffects.Add(new ParticleEffect(host.Screens, Vector2.Zero, Vector2.Zero, "Other/Circle"));

                level.restoreLevelFromState(state, null);
                Assert.Equal(new Vector2(10, 20), level.BackgroundObjects[3].pos);
                Assert.Equal(new Vector2(1, 2), thing.Position);
                Assert.Equal(4, thing.State);
                Assert.Empty(level.ParticleEffects);
            }
        }
    }
}
