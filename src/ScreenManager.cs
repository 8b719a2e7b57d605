#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace SelvaLix
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// Ordered bottom to top: the last entry is the topmost screen, drawn last and updated
        /// first.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Scratch copy reused each frame, so screens may be added or removed while updating.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;
        SpriteFont titleFont;
        Texture2D blankTexture;
        bool isInitialized;

        bool traceEnabled;

        bool validAudio;

        public PlayerIndex controllingPlayer;
        public AudioEngine audioEngine;
        public WaveBank waveBank;
        public WaveBank musicBank;
        public SoundBank soundBank;
        #endregion

        #region Properties

        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public SpriteFont Font
        {
            get { return font; }
        }

        public SpriteFont TitleFont
        {
            get { return titleFont; }
        }

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
            traceEnabled = false;
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);

            try
            {
                // Any exception while loading the audio leaves validAudio false. Update then skips
                // audioEngine.Update, and the game runs without sound.
                audioEngine = new AudioEngine(@"Content\Sounds\HatlandAudio.xgs");
                waveBank = new WaveBank(audioEngine, @"Content\Sounds\Wave Bank.xwb");
                // Streaming wave bank (offset 0, packet size 16), so music is read while it plays
                // rather than loaded all at once.
                musicBank = new WaveBank(audioEngine, @"Content\Sounds\Music Bank.xwb", 0, 16);
                soundBank = new SoundBank(audioEngine, @"Content\Sounds\Sound Bank.xsb");

                if (audioEngine != null)
                {
                    validAudio = true;
                    audioEngine.Update();
                }
            }
            catch (Exception) { validAudio = false; }

            font = content.Load<SpriteFont>("menufont");
            titleFont = content.Load<SpriteFont>("titlefont");

            blankTexture = new Texture2D(GraphicsDevice, 1, 1, false, SurfaceFormat.Color);

            blankTexture.SetData(new Color[] { Color.White });

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                // Screens added before Initialize skipped LoadContent in AddScreen, so their
                // content is loaded here.
                screen.LoadContent();
            }

            controllingPlayer = PlayerIndex.One;
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }


        #endregion


        #region Update and Draw


        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if(validAudio)
            audioEngine.Update();

            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // An empty stack is refilled with the tile menu, so there is always a screen to
            // update.
            if (screensToUpdate.Count == 0)
            {
                AddScreen(new TileMenuScreen(this, Game.Content), controllingPlayer);
                foreach (GameScreen screen in screens)
                    screensToUpdate.Add(screen);
            }

            // While the game window is inactive, no screen receives input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;
            bool inputHandled = false;


            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Pops from the top, so screens are visited from topmost down.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                if (!otherScreenHasFocus)
                {
                    // Only the first transitioning-on or active screen gets HandleInput. After it,
                    // every lower screen is told another screen has focus.
                    if (screen.ScreenState == ScreenState.TransitionOn ||
                        screen.ScreenState == ScreenState.Active)
                    {
                        // Give the screen the input state.
                        screen.HandleInput(input);
                        inputHandled = true;
                    }
                }

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                if (inputHandled)
                {
                    otherScreenHasFocus = true;
                }

                // If this is an active non-popup, inform any subsequent
                // screens that they are covered by it.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                        screen.ScreenState == ScreenState.Active)
                {
                    // Popups leave lower screens uncovered, so those keep their state and stay
                    // drawn.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
                if (traceEnabled)
                    TraceScreens();

        }

        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);
        }

        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Drawn from bottom to top so higher screens paint over lower ones. Hidden screens are
            // skipped.
            for (int i = 0; i < screens.Count; i++)
            {
                try
                {
                    if (screens[i].ScreenState == ScreenState.Hidden)
                        continue;

                    screens[i].Draw(gameTime);
                }
                catch (Exception e)
                {
                    // A screen whose Draw throws is removed and replaced by an error popup, and i
                    // steps back so the screen shifted into its slot is still drawn. The message
                    // is clipped so it fits the box.
                    if (screens[i] != null)
                        this.RemoveScreen(screens[i--]);
                    ShowPopup("A Critical Error Occured!\n\n " + clipStringForMessageBox(e.Message));
                    Console.WriteLine(e);
                    if (screens.Count == 0)
                    {
                        AddScreen(new TileMenuScreen(this, Game.Content), controllingPlayer);
                    }
                }

            }
        }
        #endregion

        #region Public Methods


        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            // IsExiting is reset so a re-added screen is not removed again. Content is loaded here
            // only after Initialize; earlier screens load in LoadContent.
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        public void ShowPopup(String message)
        {
            AddScreen(new MessageBoxScreen(message, false), controllingPlayer);
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            // Also removed from the update list, so a screen removed mid-frame is not updated
            // later in the same pass.
            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            // A copy, so callers may add or remove screens while looping over it.
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();

            // Alpha is cast to a byte, so it is expected to lie in 0–255.
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                new Color(0, 0, 0, (int)(byte)alpha));

            spriteBatch.End();
        }

        /// <summary>
        /// Newlines become spaces, and a line break is inserted after every 51 characters; a
        /// 120-character message breaks after the 51st and the 102nd.
        /// </summary>
        public String clipStringForMessageBox(String s)
        {
            String msg = "";
            int i = 0;
            foreach (char c in s)
            {
                if (c != '\n')
                {
                    msg += c;
                }
                else
                {
                    msg += ' ';
                }
                i++;
                if (i > 50)
                {
                    msg += '\n';
                    i = 0;
                }
            }

            return msg;
        }

        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            TileMenuScreen ml = new TileMenuScreen(this, Game.Content);
            ml.LoadContent();
            AddScreen(ml, controllingPlayer);
        }


        #endregion
    }
}
