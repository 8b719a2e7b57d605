/*
 * Drives the game through a GameHost that presses keys and steps frames, then checks level
 * loading, the pause and options menus, the tile menu, the XML level loader, the level's time step
 * and which layers it draws. OpenLevel and Open wrap the common pattern: press keys, run frames,
 * then assert which screen is on top. Each test builds its own host in a using block. Several
 * tests write static state (Settings.s, Level.DISPLAYING_DEBUG_DATA, LevelLoader.ScreenManager).
 * Reflection reaches non-public members: the game's accumulated time, the menu entries and the
 * title image position.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SelvaLix.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Waits for the level through host.WaitForLevel, then runs 70 more frames before handing
        /// it back, so every caller starts from a level that has already been updated.
        /// </summary>
        static Level OpenLevel(GameHost host)
        {
            Level level = host.WaitForLevel();
            host.Step(70);
            return level;
        }

        /// <summary>
        /// Presses each key in the given order, runs 30 frames, then asserts that the top screen is
        /// exactly T; Assert.IsType rejects subclasses. With no keys it only steps and checks.
        /// </summary>
        static T Open<T>(GameHost host, params Keys[] keys) where T : GameScreen
        {
            foreach (Keys key in keys)
                host.Press(key);
            host.Step(30);
            return Assert.IsType<T>(host.Top);
        }

        [Fact]
        public void ALevelFileGivenToTheProgramIsLoadedDrawnZoomedAndShowsItsOverlay()
        {
            // The flag is static and shared, so it is set to false first; the two O presses below
            // then have a known starting value.
            Level.DISPLAYING_DEBUG_DATA = false;
            using (GameHost host = new GameHost("Levels/Sample.xml"))
            {
                Assert.IsType<LevelLoadingScreen>(host.Top);
                // The time of the loading frame is dropped, so the game does not catch up on it.
                System.Reflection.FieldInfo owed = typeof(Game).GetField("_accumulatedElapsedTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // Puts 2 s of backlog into Game's private accumulated time before the level opens.
                // The assert after OpenLevel expects it to be zero, so opening the level must
                // discard the backlog.
                owed.SetValue(host.Game, TimeSpan.FromSeconds(2));
                Level level = OpenLevel(host);
                Assert.Equal(TimeSpan.Zero, owed.GetValue(host.Game));
                // Sample.xml is expected to hold three background objects and exactly one solid
                // rectangle, one jump-through rectangle and one triangle.
                Assert.Equal(3, level.BackgroundObjects.Count);
                Assert.Single(level.Rectangles);
                Assert.Single(level.JumpthroughRectangles);
                Assert.Single(level.Triangles);

                // One OemPlus press takes the zoom from 1 to 1.05, and one OemMinus press brings
                // it back to 1. Both are compared to four decimal places.
                host.Press(Keys.OemPlus);
                Assert.Equal(1.05f, level.cam.Zoom, 4);
                host.Press(Keys.OemMinus);
                Assert.Equal(1f, level.cam.Zoom, 4);

                // An UpdatableObject is present when the overlay is turned on. After two frames
                // the texture bank must hold "Other/GraphTexture", so drawing the overlay loads
                // that texture.
                level.Updatables.Add(new UpdatableObject(host.Screens));
                host.Press(Keys.O);
                Assert.True(Level.DISPLAYING_DEBUG_DATA);
                host.Step(2);
                Assert.Contains(TextureBank.textures, t => t.path == "Other/GraphTexture");
                host.Press(Keys.O);
                Assert.False(Level.DISPLAYING_DEBUG_DATA);
            }
        }

        [Fact]
        public void AMissingLevelShowsNotFoundAndThenTheTileMenu()
        {
            using (GameHost host = new GameHost("Levels/Missing.xml"))
            {
                // After 40 frames the not-found message box is on top. Enter dismisses it, and
                // after 30 more frames the tile menu is on top with no Level left among the
                // screens.
                host.Step(40);
                Assert.IsType<MessageBoxScreen>(host.Top);
                host.Press(Keys.Enter);
                host.Step(30);
                Assert.IsType<TileMenuScreen>(host.Top);
                Assert.Empty(host.Screens.GetScreens().OfType<Level>());
            }
        }

        [Fact]
        public void ThePauseMenuResumesRestartsAndConfirmsEndingTheRunOrQuitting()
        {
            using (GameHost host = new GameHost("Levels/Sample.xml"))
            {
                Level level = OpenLevel(host);
                // Escape opens the pause menu. Enter on its first entry resumes, and the very same
                // Level instance comes back on top.
                Open<PauseMenuScreen>(host, Keys.Escape);
                Assert.Same(level, Open<Level>(host, Keys.Enter));

                // P also opens the pause menu. Down then Enter picks the second entry, which goes
                // through a LevelLoadingScreen and yields a new Level with the same three
                // background objects.
                Open<PauseMenuScreen>(host, Keys.P);
                Open<LevelLoadingScreen>(host, Keys.Down, Keys.Enter);
                Level restarted = OpenLevel(host);
                Assert.NotSame(level, restarted);
                Assert.Equal(3, restarted.BackgroundObjects.Count);

                // End Run asks first; cancelling keeps the level.
                Open<PauseMenuScreen>(host, Keys.Escape);
                // Three Downs reach the fourth entry, End Run, which first shows a confirmation.
                // Escape on that box returns to the pause menu.
                Open<MessageBoxScreen>(host, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
                Open<PauseMenuScreen>(host, Keys.Escape);
                // Enter alone opens the confirmation again, so the selection is still on End Run.
                // Confirming leaves the tile menu as the only screen.
                Open<MessageBoxScreen>(host, Keys.Enter);
                Open<TileMenuScreen>(host, Keys.Enter);
                Assert.Single(host.Screens.GetScreens());
            }

            using (GameHost host = new GameHost("Levels/Sample.xml"))
            {
                Level level = OpenLevel(host);
                Open<PauseMenuScreen>(host, Keys.Escape);
                // Up then Enter also asks first. Confirming removes the level from the screens and
                // empties its background objects.
                Open<MessageBoxScreen>(host, Keys.Up, Keys.Enter);
                Open<TileMenuScreen>(host, Keys.Enter);
                Assert.DoesNotContain(level, host.Screens.GetScreens());
                Assert.Empty(level.BackgroundObjects);
            }

            // The reduced menu has no level: Restart Level does nothing, End Run quits to the tile menu.
            using (GameHost host = new GameHost())
            {
                PauseMenuScreen reduced = new PauseMenuScreen();
                host.Screens.AddScreen(reduced, PlayerIndex.One);
                // Down then Enter picks Restart Level. With no level to restart, the same menu
                // instance stays on top. One more Down then reaches End Run.
                Assert.Same(reduced, Open<PauseMenuScreen>(host, Keys.Down, Keys.Enter));
                Open<MessageBoxScreen>(host, Keys.Down, Keys.Enter);
                Open<TileMenuScreen>(host, Keys.Enter);
            }
        }

        [Fact]
        public void OptionsCycleTheirSettingsAndLabels()
        {
            using (GameHost host = new GameHost("Levels/Sample.xml"))
            {
                Level level = OpenLevel(host);
                // Resets the shared static settings, so each toggle below starts from the value
                // the struct's constructor gives.
                Settings.s = new SettingsStruct(true);
                Open<PauseMenuScreen>(host, Keys.Escape);
                // Options is the third pause entry, so two Downs then Enter open it.
                OptionsScreen options = Open<OptionsScreen>(host, Keys.Down, Keys.Down, Keys.Enter);

                // The first entry flips DorteroControls on each press: true, then false again.
                host.Press(Keys.Enter);
                Assert.True(Settings.s.DorteroControls);
                host.Press(Keys.Enter);
                Assert.False(Settings.s.DorteroControls);

                host.Press(Keys.Down);
                host.Press(Keys.Enter);
                Assert.False(Settings.s.isFramerateIndependant);

                // The third entry steps through three states in turn: minimalist only, then
                // superMinimalist only, then neither.
                host.Press(Keys.Down);
                host.Press(Keys.Enter);
                Assert.True(Settings.s.minimalist && !Settings.s.superMinimalist);
                host.Press(Keys.Enter);
                Assert.True(!Settings.s.minimalist && Settings.s.superMinimalist);
                host.Press(Keys.Enter);
                Assert.False(Settings.s.minimalist || Settings.s.superMinimalist);

                host.Press(Keys.Down);
                // Four presses bring the volume to 0, and a fifth returns it to 1, so the setting
                // wraps around.
                for (int i = 0; i < 4; i++)
                    host.Press(Keys.Enter);
                Assert.Equal(0f, Settings.s.volume);
                host.Press(Keys.Enter);
                Assert.Equal(1f, Settings.s.volume);
                // Labels are rebuilt from the settings. Volume 1 reads as 100, and the first label
                // shows the current boolean.
                Assert.Equal("Music Volume : 100", GetEntries(options)[3]);
                Assert.Equal("Alternate Control Mode :False", GetEntries(options)[0]);

                host.Press(Keys.Down);
                // The fifth entry leaves Options and returns to the pause menu.
                Open<PauseMenuScreen>(host, Keys.Enter);
            }
        }

        static string[] GetEntries(MenuScreen menu)
        {
            // Reads MenuScreen's non-public MenuEntries property by reflection and returns each
            // entry's Text in menu order. If the property name changes, GetProperty returns null
            // and the call throws NullReferenceException.
            var entries = (System.Collections.Generic.IList<MenuEntry>)typeof(MenuScreen).GetProperty("MenuEntries", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(menu);
            return entries.Select(e => e.Text).ToArray();
        }

        [Fact]
        public void TheTileMenuShowsItsGuideAndMovesTheSelection()
        {
            using (GameHost host = new GameHost("Levels/Missing.xml"))
            {
                host.Step(40);
                host.Press(Keys.Enter);
                TileMenuScreen tiles = Open<TileMenuScreen>(host);
                // The guide lists exactly two actions, in this order.
                Assert.Equal(new[] { "Select", "Go Back" }, tiles.inputDisplays.Select(d => d.inputAction));

                // A title image set on the menu is drawn on its glass top.
                GraphicsDevice device = host.Game.GraphicsDevice;
                Texture2D image = new Texture2D(device, 600, 10);
                // 6000 red pixels fill the whole 600 × 10 texture, so any point inside the image
                // reads red.
                image.SetData(Enumerable.Repeat(Color.Red, 6000).ToArray());
                tiles.setTitleimage(image);
                // Reads the private title image position. The frame is drawn into an off-screen
                // target, and the pixel 2 px inside that corner must be red.
                Vector2 at = (Vector2)typeof(TileMenuScreen).GetField("titleImagePos", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tiles);
                RenderTarget2D target = new RenderTarget2D(device, device.Viewport.Width, device.Viewport.Height);
                device.SetRenderTarget(target);
                tiles.Draw(new GameTime());
                device.SetRenderTarget(null);
                Color[] pixel = new Color[1];
                target.GetData(0, new Rectangle((int)at.X + 2, (int)at.Y + 2, 1, 1), pixel, 0, 1);
                Assert.Equal(Color.Red, pixel[0]);

                // Adds three extra tiles to the first menu's tiles and uTiles lists and sets
                // numberOfTiles to 3, giving the selection room to move.
                TileMenu menu = tiles.menus[0];
                Texture2D tile = TextureBank.load("Menus/WhiteCircle", host.Game.Content);
                for (int i = 0; i < 3; i++)
                {
                    menu.tiles.Add(tile);
                    menu.uTiles.Add(tile);
                }
                menu.numberOfTiles = 3;
                // Right and D each step right (0 → 1 → 2), and Up steps back to 1.
                host.Press(Keys.Right);
                Assert.Equal(1, menu.selectedTileindex);
                host.Press(Keys.D);
                Assert.Equal(2, menu.selectedTileindex);
                host.Press(Keys.Up);
                Assert.Equal(1, menu.selectedTileindex);
                host.Press(Keys.A);
                host.Press(Keys.Left);
                // Ending on 2 after A and Left from 1 means the selection wrapped around the three
                // tiles instead of stopping at 0.
                Assert.Equal(2, menu.selectedTileindex);
            }
        }
    
        /// <summary>
        /// Template for a generated level: {0} takes background objects, {1} platforms and {2}
        /// rectangles. It also holds one fixed triangle at (1,2), (3,4), (5,6). The text goes
        /// through string.Format, so any literal brace added to it must be doubled.
        /// </summary>
        const string RulesLevel = @"<?xml version=""1.0"" encoding=""utf-8""?>
<level type=""Rules"" w=""1280"" h=""800"">
  <backgroundObjects>
{0}
  </backgroundObjects>
  <collisionObjects>
    <triangles>
      <triangle>
        <position x=""1"" y=""2"" />
        <position x=""3"" y=""4"" />
        <position x=""5"" y=""6"" />
      </triangle>
    </triangles>
    <platforms>
{1}
    </platforms>
    <rectangles>
{2}
    </rectangles>
  </collisionObjects>
  <interactiveObjects>
  </interactiveObjects>
</level>";

        static string Sprite(string path, float x, float y, float scaleX, float scaleY, float rotation, float alpha, float z)
        {
            // The invariant culture keeps '.' as the decimal separator whatever the machine's
            // locale. Every sprite gets the same colour (0.5, 1, 0).
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, @"    <backgroundObject>
      <position x=""{1}"" y=""{2}"" />
      <spritePath>{0}</spritePath>
      <scaleX>{3}</scaleX>
      <scaleY>{4}</scaleY>
      <velocityX>0</velocityX>
      <velocityY>0</velocityY>
      <rotation>{5}</rotation>
      <alpha>{6}</alpha>
      <col r=""0.5"" g=""1"" b=""0"" />
      <z>{7}</z>
    </backgroundObject>", path, x, y, scaleX, scaleY, rotation, alpha, z);
        }

        static string Box(string name, float x, float y, float w, float h)
        {
            // The element name comes from the caller, so one helper writes both platform and
            // rectangle elements.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, @"      <{0}>
        <position x=""{1}"" y=""{2}"" />
        <width>{3}</width>
        <height>{4}</height>
      </{0}>", name, x, y, w, h);
        }

        [Fact]
        public void TheLoaderReadsEachObjectAsWrittenAndDropsOnlyWhatItCannotLoad()
        {
            using (GameHost host = new GameHost())
            {
                // The four sprites are: Cloud with scaleX -2, rotation 0.5, alpha 1.4 and z 0.5;
                // "Level/NoDot", which has no file extension; Post with alpha -0.2 and z 1; and
                // Hill with z 0.25.
                string sprites = string.Join(Environment.NewLine, Sprite("Level/Cloud.png", 300, 200, -2, 1, 0.5f, 1.4f, 0.5f),
                    Sprite("Level/NoDot", 0, 0, 1, 1, 0, 1, 0.5f), Sprite("Level/Post.png", 100, 100, 1, 1, 0, -0.2f, 1),
                    Sprite("Level/Hill.png", 64, 64, 1, 1, 0, 0.5f, 0.25f));
                string platforms = string.Join(Environment.NewLine, Box("platform", 10, 20, 30, 40), Box("platform", 1, 2, 3, 4));
                // The first rectangle has a fractional width of 7.9.
                string rectangles = string.Join(Environment.NewLine, Box("rectangle", 5, 6, 7.9f, 8), Box("rectangle", 50, 60, 70, 80), Box("rectangle", 0, 0, 1, 1));
                Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Levels"));
                File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Levels", "Rules.xml"), string.Format(RulesLevel, sprites, platforms, rectangles));

                // The loader takes its screen manager from a static field, so it is set before
                // loadLevel is called.
                LevelLoader.ScreenManager = host.Screens;
                Level level = LevelLoader.loadLevel("Levels/Rules.xml");

                // The path without an extension is dropped, and the other three keep their file
                // order.
                Assert.Equal(new[] { "Level/Cloud.png", "Level/Post.png", "Level/Hill.png" }, level.BackgroundObjects.Select(b => b.SpritePath));
                BackgroundObject cloud = level.BackgroundObjects[0];
                // Cloud written at (300, 200) is stored at (172, 168), shifted by (128, 32).
                Assert.Equal(new Vector2(300 - 128, 200 - 32), cloud.pos);
                // Written rotation 0.5 reads back as -0.5 for this sprite, whose scaleX is
                // negative.
                Assert.Equal(-0.5f, cloud.Rotation);
                // Alpha 1.4 comes back as 1 and Post's -0.2 as 0, so alpha is held within 0..1.
                Assert.Equal(1f, cloud.Alpha);
                Assert.Equal(new Color(0.5f, 1f, 0f), cloud.Colour);
                Assert.Equal(0.5f, cloud.Z);
                Assert.Equal(0f, level.BackgroundObjects[1].Alpha);
                Assert.Equal(1f, level.BackgroundObjects[1].Z);
                // Hill is the fourth sprite written, and its 0.25 gains 3 × DEPTH_SHIFTER (checked
                // to six decimals). Cloud, the first, keeps 0.5 and Post keeps 1.
                Assert.Equal(0.25f + 3 * LevelLoader.DEPTH_SHIFTER, level.BackgroundObjects[2].Z, 6);

                Assert.Equal(new Vector2(5, 6), level.Rectangles[0].pos);
                // The collision box truncates width 7.9 to 7, while pos keeps (5, 6).
                Assert.Equal(new Rectangle(5, 6, 7, 8), level.Rectangles[0].checkable);
                Assert.Equal(3, level.Rectangles.Count);
                // Platforms become jump-through rectangles, in file order.
                Assert.Equal(new Rectangle(10, 20, 30, 40), level.JumpthroughRectangles[0].checkable);
                Assert.Equal(2, level.JumpthroughRectangles.Count);
                // p3 is the triangle's third written position.
                Assert.Equal(new Vector2(5, 6), Assert.Single(level.Triangles).p3);

                // A missing file gives null rather than an exception.
                Assert.Null(LevelLoader.loadLevel("Levels/Nope.xml"));
            }
        }

        [Fact]
        public void TheLevelsTimeStepIsCappedDilatedOrFixedByTheSetting()
        {
            using (GameHost host = new GameHost("Levels/Sample.xml"))
            {
                Level level = OpenLevel(host);
                // Runs one update with the given elapsed seconds and returns the step the level
                // actually used, read from lastTime.
                Func<double, double> step = seconds =>
                {
                    level.Update(new GameTime(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(seconds)), false, false);
                    return level.lastTime.ElapsedGameTime.TotalSeconds;
                };
                Settings.s.isFramerateIndependant = true;
                // In framerate-independent mode, 0.01 s passes through unchanged, 0.1 s is capped
                // at 1/30 and 0.00005 s is raised to 0.001. A timeDilation of 0.5 halves 0.01 to
                // 0.005.
                Assert.Equal(0.01, step(0.01), 4);
                Assert.Equal(1 / 30.0, step(0.1), 4);
                Assert.Equal(0.001, step(0.00005), 4);
                level.timeDilation = 0.5;
                Assert.Equal(0.005, step(0.01), 4);
                level.timeDilation = 1;

                Settings.s.isFramerateIndependant = false;
                // In fixed mode, 0.05 s still yields 1/30.
                Assert.Equal(1 / 30.0, step(0.05), 4);
                // The step follows a running average of frame times, which halves towards each frame.
                Assert.Equal(1 / 30.0, step(0.001), 4);
                // Two identical 0.001 s frames yield 1/30 and then 1/60, so the result depends on
                // earlier frames and not only on the one passed.
                Assert.Equal(1 / 60.0, step(0.001), 4);
                // Sets the shared static setting back to true before the host is disposed.
                Settings.s.isFramerateIndependant = true;
            }
        }

        [Fact]
        public void DisplayModesChooseWhichLayersTheLevelDraws()
        {
            using (GameHost host = new GameHost("Levels/Sample.xml"))
            {
                Level level = OpenLevel(host);
                GraphicsDevice device = host.Game.GraphicsDevice;
                RenderTarget2D target = new RenderTarget2D(device, 1280, 800);
                // Renders one full level frame into the 1280 × 800 target and returns the colour
                // of a single pixel.
                Func<int, int, Color> draw = (x, y) =>
                {
                    device.SetRenderTarget(target);
                    level.Draw(new GameTime(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(1 / 60.0)));
                    device.SetRenderTarget(null);
                    Color[] pixel = new Color[1];
                    target.GetData(0, new Rectangle(x, y, 1, 1), pixel, 0, 1);
                    return pixel[0];
                };
                Color hill = new Color(0x40, 0x60, 0x30);

                Settings.s.minimalist = Settings.s.superMinimalist = false;
                // With both modes off, the point (600, 650) shows the hill colour and (600, 750)
                // is black.
                Assert.Equal(hill, draw(600, 650));
                Assert.Equal(Color.Black, draw(600, 750));

                Settings.s.minimalist = true;
                // Minimalist mode hides the hill, while (890, 500) still draws something.
                Assert.Equal(Color.Black, draw(600, 650));
                Assert.NotEqual(Color.Black, draw(890, 500));

                Settings.s.minimalist = false;
                Settings.s.superMinimalist = true;
                // Super-minimalist mode blanks (890, 500) as well and turns (600, 750) white.
                Assert.Equal(Color.Black, draw(890, 500));
                Assert.Equal(Color.White, draw(600, 750));
                Settings.s.superMinimalist = false;
            }
        }
}
}
