/*
 * A popup options menu whose entries change the shared Settings.s object. initialize builds the
 * entries, wires their Selected events and gives them their first labels. Each handler flips a
 * flag or moves a local index to the next value, writes the result into Settings.s, then calls
 * SetMenuEntryText so the labels match. The music volume handler also applies the new level to the
 * audio engine's "Music" category. Draw dims the screen behind it before drawing the menu.
 */
namespace SelvaLix{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    class OptionsScreen : MenuScreen
    {
        private MenuEntry dorteroControls;
        private MenuEntry displayMode;
        private MenuEntry framerateIndependance;
        private MenuEntry musicVolume;

        /// <summary>
        /// Both indices start at 0 on every new screen, so the labels show the first array entry
        /// whatever Settings.s holds at that moment.
        /// </summary>
        private int currentDisplayMode = 0;
        private int currentVolume = 0;

        private string[] displayModes = new string[] { "Normal", "Minimalist", "Super Minimalist" };
        /// <summary>
        /// These are percentages. They are divided by 100 before reaching the audio engine and
        /// Settings.s.
        /// </summary>
        private int[] volumes = new int[] { 100, 75, 50, 25, 0 };

        private Level pausedLevel = null;

        public OptionsScreen()
            : base("Options")
        {
            initialize();
        }

        /// <summary>
        /// Keeps the given level. Both constructors then share the same setup in initialize.
        /// </summary>
        public OptionsScreen(Level pausedLevel)
            :base("Options")
        {
            this.pausedLevel = pausedLevel;
            initialize();
        }

        public void initialize()
        {
            this.IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(.2);
            TransitionOffTime = TimeSpan.FromSeconds(.1);

            // The entries must exist before SetMenuEntryText runs, because it assigns their Text.
            // They start empty and get their labels straight away.
            dorteroControls = new MenuEntry(string.Empty);
            framerateIndependance = new MenuEntry(string.Empty);
            displayMode = new MenuEntry(string.Empty);
            musicVolume = new MenuEntry(string.Empty);

            SetMenuEntryText();

            // Create our menu entries.
            
            MenuEntry backMenuEntry = new MenuEntry("Back");

            // Hook up menu event handlers.
            backMenuEntry.Selected += OnCancel;
            // Each handler updates Settings.s and then rewrites every label, so the text never
            // lags behind the setting.
            dorteroControls.Selected += DorteroControlsSelected;
            framerateIndependance.Selected += FramerateIndependanceSelected;
            displayMode.Selected += DisplayModeSelected;
            musicVolume.Selected += MusicVolumeSelected;

            // Add entries to the menu.
            
            MenuEntries.Add(dorteroControls);
            // The order of Add sets the order on screen, with Back last.
            MenuEntries.Add(framerateIndependance);
            MenuEntries.Add(displayMode);
            MenuEntries.Add(musicVolume);
            MenuEntries.Add(backMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        void SetMenuEntryText()
        {
            // Joining a bool to a string prints True or False after the colon.
            dorteroControls.Text = "Alternate Control Mode :" + Settings.s.DorteroControls;
            framerateIndependance.Text = "Framerate Independant Mode :" + Settings.s.isFramerateIndependant;
            displayMode.Text = "DisplayMode : " + displayModes[currentDisplayMode];
            musicVolume.Text = "Music Volume : " + volumes[currentVolume];
        }

        void LlamasMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Settings.s.Llamas++;
            if (Settings.s.Llamas > 3)
            {
                Settings.s.Llamas = 0;
            }
            SetMenuEntryText();
        }

        void CollisionMapMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (Settings.s.DRAWING_COLLISION_MAP)
            {
                Settings.s.DRAWING_COLLISION_MAP = false;
            }
            else
            {
                Settings.s.DRAWING_COLLISION_MAP = true;
            }
            SetMenuEntryText();
        }

        void FrontParallaxParticlesEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Settings.s.FrontParallaxParticles = !Settings.s.FrontParallaxParticles;
            SetMenuEntryText();
        }

        void CanFlyEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Settings.s.canFly = !Settings.s.canFly;
            SetMenuEntryText();
        }
        void DorteroControlsSelected(object sender, PlayerIndexEventArgs e)
        {
            Settings.s.DorteroControls = !Settings.s.DorteroControls;
            SetMenuEntryText();
        }

        void MinimalistDisplaySelected(object sender, PlayerIndexEventArgs e)
        {
            Settings.s.minimalist = !Settings.s.minimalist;
            SetMenuEntryText();
        }
        void SuperMinimalistDisplaySelected(object sender, PlayerIndexEventArgs e)
        {
            Settings.s.superMinimalist = !Settings.s.superMinimalist;
            SetMenuEntryText();
        }
        void FramerateIndependanceSelected(object sender, PlayerIndexEventArgs e)
        {
            Settings.s.isFramerateIndependant = !Settings.s.isFramerateIndependant;
            SetMenuEntryText();
        }

        void DisplayModeSelected(object sender, PlayerIndexEventArgs e)
        {
            // Wraps around past the last mode: index 2 becomes 3, which is above Length - 1 = 2,
            // so it resets to 0. The cycle runs Normal, Minimalist, Super Minimalist, then Normal
            // again.
            currentDisplayMode++;
            if (currentDisplayMode > displayModes.Length - 1)
            {
                currentDisplayMode = 0;
            }

            // The switch keeps minimalist and superMinimalist from both being true. Case 0 clears
            // both flags.
            switch (currentDisplayMode)
            {
                case 0:
                    Settings.s.superMinimalist = false;
                    Settings.s.minimalist = false;
                    break;
                case 1:
                    Settings.s.superMinimalist = false;
                    Settings.s.minimalist = true;
                    break;
                case 2:
                    Settings.s.superMinimalist = true;
                    Settings.s.minimalist = false;
                    break;
            }

            SetMenuEntryText();
        }

        void MusicVolumeSelected(object sender, PlayerIndexEventArgs e)
        {
            // The volume cycles 100, 75, 50, 25, 0 and then back to 100. At index 1, 75 / 100f
            // gives 0.75, which is both set on the Music category and stored in Settings.s.volume.
            currentVolume++;
            if (currentVolume > volumes.Length - 1)
            {
                currentVolume = 0;
            }

            ScreenManager.audioEngine.GetCategory("Music").SetVolume(volumes[currentVolume] / 100f);

            Settings.s.volume = volumes[currentVolume] / 100f;

            SetMenuEntryText();
        }

        public override void Draw(GameTime gameTime)
        {
            // Dividing TransitionAlpha by 1.3 stops the fade short of full black. A full alpha of
            // 255 gives 196, so the screen underneath stays faintly visible.
            ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha / 1.3));
            base.Draw(gameTime);
        }
    }
}
