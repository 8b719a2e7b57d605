/*
 * Drives a shooter run (World) through GameHost, covering start, movement, firing, kills, zone
 * changes, pause, debug keys, death, the enemy pool, weapon levels and the special enemies.
 * StartRun seeds Utils.random with 7, so spawns and enemy kinds repeat from run to run. It then
 * parks the first wave far from the ship so that nothing hits it by chance. Field reads private
 * fields by reflection. World.pixel_scale, TextureExploder's particle arrays and Weapon.bulletPool
 * are static, so their values carry over between runs in one host.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SelvaLix.Tests
{
    public class RunTests
    {
        /// <summary>
        /// Starts a run from the title screen with LeftShift and returns the World on top.
        /// </summary>
        static World StartRun(GameHost host)
        {
            Utils.random = new Random(7);
            host.Press(Keys.LeftShift);
            World world = Assert.IsType<World>(host.Top);
            // Keep the wave away from the ship unless a test puts an enemy on it.
            foreach (Enemy e in world.enemies)
                e.pos = new Vector2(5000, 700);
            return world;
        }

        static T Field<T>(object o, string name)
        {
            // Only fields found on the runtime type are searched; private fields declared on a
            // base class are not found, and a wrong name throws NullReferenceException.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        [Fact]
        public void LeftShiftStartsARunWhoseShipMovesAndFires()
        {
            using (GameHost host = new GameHost())
            {
                World world = StartRun(host);
                // The ship starts at (200, 200), and the first wave is six enemies of exactly the
                // base Enemy type.
                Assert.Equal(new Vector2(200, 200), world.player.pos);
                Assert.Equal(6, world.enemies.Count);
                Assert.All(world.enemies, e => Assert.True(e.GetType() == typeof(Enemy)));

                host.Hold(10, Keys.Right, Keys.Down, Keys.Space);
                Assert.True(world.player.pos.X > 200 && world.player.pos.Y > 200);
                Assert.NotEmpty(world.player.getBullets());

                host.Hold(90, Keys.Left, Keys.Up);
                // After 90 frames of left and up the ship sits exactly at the origin, so its
                // position is held at zero.
                Assert.Equal(Vector2.Zero, world.player.pos);
            }
        }

        [Fact]
        public void ABulletBurstsAnEnemyAndAnEnemyHurtsTheShip()
        {
            using (GameHost host = new GameHost())
            {
                World world = StartRun(host);
                // Remembers the particle write index, to show later that the kill spawned
                // particles.
                int particles = TextureExploder.startIndex;
                host.Hold(1, Keys.Space);
                Vector4 bullet = world.player.getBullets()[0];
                Enemy target = world.enemies[0];
                // Puts the first enemy 200 units ahead on the first bullet's line. Eight frames
                // later the bullet has reached and killed it.
                target.pos = new Vector2(bullet.X + 200, bullet.Y);
                host.Step(8);

                Assert.DoesNotContain(target, world.enemies);
                Assert.Equal(1, world.totalKilled);
                // One kill shows as 1/20 progress on the HUD.
                Assert.Equal(1 / 20f, Field<ProgressHUD>(world, "hud").progress);
                Assert.True(TextureExploder.startIndex > particles);

                // An enemy placed on the ship costs exactly one health point, and the HUD shows
                // 0.9.
                world.enemies[0].pos = world.player.pos;
                host.Step();
                Assert.Equal(PlayerShip.MAX_HEALTH - 1, world.player.health);
                Assert.Equal(0.9f, Field<ProgressHUD>(world, "hud").health);

                // Three bullets on one enemy in the same frame: one kill, and the other two fly on.
                GameTime still = new GameTime(TimeSpan.Zero, TimeSpan.Zero);
                int kills = world.totalKilled;
                Enemy crowded = world.enemies[0];
                crowded.pos = new Vector2(600, 500);
                world.player.getBullets().Clear();
                world.player.getBullets().AddRange(Enumerable.Repeat(new Vector4(600, 500, 0, 0), 3));
                // Updating only this enemy resolves its collisions. Three bullets at its position
                // give one kill and leave two bullets.
                crowded.Update(still);
                Assert.Equal(kills + 1, world.totalKilled);
                Assert.Equal(2, world.player.getBullets().Count);
                // A strong enemy takes a hit from each of them.
                StrongEnemy strong = new StrongEnemy(host.Screens, world, new Vector2(600, 500));
                strong.LoadContent();
                world.enemies.Add(strong);
                // The two bullets left over both hit the strong enemy, taking its HP to 1 and
                // using up every bullet.
                strong.Update(still);
                Assert.Equal(1, strong.HP);
                Assert.Empty(world.player.getBullets());

                // A whole texture of any size bursts pixel for pixel from its own rows.
                Texture2D shape = new Texture2D(host.Game.GraphicsDevice, 48, 16);
                Color[] pixels = new Color[48 * 16];
                // The only coloured pixel is column 40, row 2. Every other pixel keeps the default
                // Color, and just one particle is written.
                pixels[2 * 48 + 40] = Color.Red;
                shape.SetData(pixels);
                // The particle arrays are a ring of MAX_PARTICLES slots, so the slot is the write
                // index taken modulo that size.
                int slot = TextureExploder.startIndex % TextureExploder.MAX_PARTICLES;
                TextureExploder.explodeTexture(shape, new Vector2(500, 500));
                Assert.Equal(slot + 1, TextureExploder.startIndex % TextureExploder.MAX_PARTICLES);
                Assert.Equal(Color.Red, TextureExploder.clr[slot]);
                // Each particle starts at its pixel's place around the centre: (500, 500) − (48/2,
                // 16/2) × pixel_scale + (40, 2) × pixel_scale.
                Assert.Equal(new Vector2(500, 500) - new Vector2(24, 8) * World.pixel_scale + new Vector2(40, 2) * World.pixel_scale, TextureExploder.pos[slot]);
                // Direction is the pixel's offset from the texture centre, normalised: (40 − 24, 2
                // − 8) = (16, −6).
                Assert.Equal(Vector2.Normalize(new Vector2(16, -6)), TextureExploder.dir[slot]);
            }
        }

        [Fact]
        public void LOrTheKillTargetTurnsTheWaveIntoABackdropAndBringsALargerOne()
        {
            using (GameHost host = new GameHost())
            {
                World world = StartRun(host);
                Enemy[] firstWave = world.enemies.ToArray();
                // L ends the zone. The whole wave becomes one pastEnemies entry in loop mode, and
                // 15 new enemies wait in transitionOnEnemyList.
                host.Press(Keys.L);

                Assert.Single(world.pastEnemies);
                Assert.Equal(firstWave, world.pastEnemies[0]);
                Assert.All(firstWave, e => Assert.True(e.isLoopMode));
                Assert.Empty(world.enemies);
                Assert.Equal(15, world.transitionOnEnemyList.Count);

                // After 130 frames the transition is over, at least 10 enemies are live, and the
                // view has zoomed out below 6.2.
                host.Step(130);
                Assert.False(world.isTransitioning);
                Assert.True(world.enemies.Count >= 10);
                Assert.True(World.pixel_scale < 6.2f);

                // The second zone's target is 30 kills.
                for (int i = 0; i < 30; i++)
                    world.enemyKilled();
                Assert.Equal(2, world.pastEnemies.Count);
                // Finishing the second zone keeps a second backdrop and raises the available enemy
                // kinds to 3.
                Assert.Equal(3, world.enemyTypesAvaliable);
            }
        }

        [Fact]
        public void TheGunLevelsUpEveryThirdZone()
        {
            using (GameHost host = new GameHost())
            {
                World world = StartRun(host);
                // Index 0 is never written, so it stays at 0 and stands for the starting gun.
                int[] levels = new int[10];
                for (int zone = 1; zone <= 9; zone++)
                {
                    world.advanceZone();
                    world.completeTransition();
                    levels[zone] = world.player.weaponLevel;
                }
                // The weapon level rises at zones 3, 6 and 9.
                Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2, 3 }, levels);
                Assert.Equal(10, world.enemyTypesAvaliable);
            }
        }

        [Fact]
        public void PauseFreezesTheRunAndDebugKeysActOnRelease()
        {
            using (GameHost host = new GameHost())
            {
                World world = StartRun(host);
                host.Press(Keys.P);
                Assert.True(world.isPaused);
                Vector2 before = world.enemies[0].pos;
                host.Step(10);
                // While paused, 10 frames leave the enemy exactly where it was. One frame after
                // Escape it has moved.
                Assert.Equal(before, world.enemies[0].pos);
                host.Press(Keys.Escape);
                Assert.False(world.isPaused);
                host.Step();
                Assert.NotEqual(before, world.enemies[0].pos);

                bool hitboxes = World.SHOWING_HITBOXES;
                host.Hold(2, Keys.O);
                // Holding O does not toggle hitboxes; the toggle happens on the frame the key is
                // released. The next Press toggles it back for later tests.
                Assert.Equal(hitboxes, World.SHOWING_HITBOXES);
                host.Step();
                Assert.Equal(!hitboxes, World.SHOWING_HITBOXES);
                host.Press(Keys.O);

                world.player.drawColor = Color.Red;
                // R resets the ship's draw colour to white.
                host.Press(Keys.R);
                Assert.Equal(Color.White, world.player.drawColor);
            }
        }

        [Fact]
        public void DeathZoomsInBurstsTheShipAndReturnsToTheTitleTwice()
        {
            using (GameHost host = new GameHost())
            {
                // Two runs in one host show that a second run starts from a fresh zoom of 6.2.
                for (int run = 0; run < 2; run++)
                {
                    World world = StartRun(host);
                    Assert.Equal(6.2f, World.pixel_scale);
                    world.enemyKilled();
                    world.player.health = 1;
                    // One kill, then a hit at 1 health, ends the run.
                    world.playerHit();

                    // Halfway through, the zoom lies between 6.2 and 10 and the ship is still
                    // shown. By 120 frames it is at 10 and the ship is hidden.
                    host.Step(60);
                    Assert.True(World.pixel_scale > 6.2f && World.pixel_scale < 10f);
                    Assert.True(world.player.isVisible);
                    host.Step(60);
                    Assert.Equal(10f, World.pixel_scale);
                    Assert.False(world.player.isVisible);

                    host.Step(250);
                    PressStartScreen title = Assert.IsType<PressStartScreen>(host.Top);
                    // The title message reports the kill count and the zones passed.
                    Assert.Equal("1 Abstract Shapes in 0 Zones, Liberated for your Survival", Field<string>(title, "message"));
                    Assert.DoesNotContain(world, host.Screens.GetScreens());
                }
            }
        }
    
        [Fact]
        public void EnemiesComeFromThePoolFirstAndZonesAddKinds()
        {
            using (GameHost host = new GameHost())
            {
                World world = StartRun(host);
                Enemy gone = world.enemies[0];
                world.removeEnemy(gone);
                Assert.DoesNotContain(gone, world.enemies);
                // A removed enemy goes back to the pool, and getEnemy hands back that same
                // instance first.
                Assert.Same(gone, world.getEnemy());

                world.enemyTypesAvaliable = 10;
                // With 10 kinds available and the fixed seed, 200 draws give exactly 5 distinct
                // types.
                Type[] kinds = Enumerable.Range(0, 200).Select(i => world.getEnemy().GetType()).Distinct().ToArray();
                Assert.Equal(5, kinds.Length);
                Assert.Contains(typeof(StrongEnemy), kinds);
                Assert.Contains(typeof(SeekerShotEnemy), kinds);
            }
        }

        [Fact]
        public void GunsKeepTheirCooldownSpreadTheirShotsAndRecycleBullets()
        {
            using (GameHost host = new GameHost())
            {
                World world = StartRun(host);
                int pooled = Weapon.bulletPool.Count;
                // 0.5 s of fire at a 0.18 s cooldown: shots at 0, 0.18 and 0.36 s.
                host.Hold(30, Keys.Space);
                // With the 0.5 s hold, three shots are expected.
                Assert.Equal(3, world.player.getBullets().Count);
                host.Step(90);
                Assert.Empty(world.player.getBullets());
                // Bullets that leave are returned to the shared pool, which grows by at least the
                // three fired.
                Assert.True(Weapon.bulletPool.Count >= pooled + 3);

                world.player.levelUp();
                world.player.levelUp();
                host.Hold(1, Keys.Space);
                Assert.Equal(3, world.player.getBullets().Count);
                // Two level-ups give a spread of three bullets per shot, each on its own Y.
                Assert.Equal(3, world.player.getBullets().Select(b => b.Y).Distinct().Count());

                // Shots in flight move up with the gun and are not left behind in the old one.
                world.player.levelUp();
                Assert.Equal(3, world.player.getBullets().Count);
                world.player.levelDown();
                Assert.Empty(world.player.getBullets());
            }
        }

        [Fact]
        public void AShooterStaysUntilItsShotsAreGoneAndAStrongEnemyTakesThreeHits()
        {
            using (GameHost host = new GameHost())
            {
                World world = StartRun(host);
                ShootingEnemy shooter = new ShootingEnemy(host.Screens, world, new Vector2(900, 700));
                shooter.LoadContent();
                world.enemies.Add(shooter);
                // After 125 frames the shooter has fired.
                host.Step(125);
                Assert.NotEmpty(shooter.bullets);

                // A shot on the shooter counts as a kill at once, but it stays in the enemy list
                // until all its bullets are gone.
                shooter.onShot();
                Assert.Contains(shooter, world.enemies);
                Assert.Equal(1, world.totalKilled);
                host.Step(150);
                Assert.Empty(shooter.bullets);
                Assert.DoesNotContain(shooter, world.enemies);

                StrongEnemy strong = new StrongEnemy(host.Screens, world, new Vector2(900, 700));
                strong.LoadContent();
                world.enemies.Add(strong);
                strong.onShot();
                strong.onShot();
                Assert.Contains(strong, world.enemies);
                // The third hit removes the strong enemy and counts the run's second kill.
                strong.onShot();
                Assert.DoesNotContain(strong, world.enemies);
                Assert.Equal(2, world.totalKilled);
            }
        }
}
}
