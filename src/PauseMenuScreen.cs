using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;


namespace SelvaLix
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    internal class PauseMenuScreen : MenuScreen
    {
        /// <summary>
        /// Null when the parameterless constructor is used: Restart then does nothing, and Quit
        /// opens the tile menu with the game's content. End-run is offered only with a level.
        /// </summary>
        private Level pausedLevel;

        /// <summary>
        /// False while a dialog or options screen covers this menu, so the menu text is hidden
        /// under it.
        /// </summary>
        private bool isOnTop = true;

        #region Initialization

        /// <summary>
        /// Reduced menu with no Options or Quit Game entries, and no level attached.
        /// </summary>
        public PauseMenuScreen() : base("Paused")
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.

            IsPopup = true;

            // Pause menus are slightly faster than regular menus,
            // due to their typical brief nature.

            TransitionOnTime = TimeSpan.FromSeconds(0.3);
            TransitionOffTime = TimeSpan.FromSeconds(0.1);

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry restartGameMenuEntry = new MenuEntry("Restart Level");
            MenuEntry endGameMenuEntry = new MenuEntry("End Run");


            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(OnCancel);
            restartGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(RestartGameMenuEntrySelected);
            endGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(QuitGameMenuEntrySelected);

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(restartGameMenuEntry);
            MenuEntries.Add(endGameMenuEntry);
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen(Level pausedLevel) : base("Paused")
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            
            IsPopup = true;

            // Pause menus are slightly faster than regular menus,
            // due to their typical brief nature.

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.1);

            this.pausedLevel = pausedLevel;
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry restartGameMenuEntry = new MenuEntry("Restart Level");
            MenuEntry optionsGameMenuEntry = new MenuEntry("Options");
            MenuEntry endGameMenuEntry = new MenuEntry("End Run");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(OnCancel);
            restartGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(RestartGameMenuEntrySelected);
            optionsGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(OptionsGameMenuEntrySelected);
            quitGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(QuitGameMenuEntrySelected);
            endGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(EndRunMenuEntrySelected);

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(restartGameMenuEntry);
            MenuEntries.Add(optionsGameMenuEntry);
            MenuEntries.Add(endGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }


        #endregion

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Checked in Draw so only the dimming is shown while another screen is on top.
            isOnTop = !otherScreenHasFocus && !coveredByOtherScreen;
        }

        #region Handle Input


        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Ignores selections made while the menu is already closing, so no second confirmation
            // box can open.
            if (!IsExiting)
            {
                MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit this game?");

                confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

                ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
            }
        }

        void EndRunMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (!IsExiting)
            {
                MessageBoxScreen confirmationMessageBox = new MessageBoxScreen("Are you sure you want to end this run?");

                confirmationMessageBox.Accepted += ConfirmEndRunMessageBoxAccepted;

                ScreenManager.AddScreen(confirmationMessageBox, ControllingPlayer);
            }
        }


        /// <summary>
        /// Event handler for when the Restart Game menu entry is selected.
        /// </summary>
        void RestartGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The paused level is removed before loading from its path, so the old and new copies
            // never run together.
            if (pausedLevel == null)
                return;
            ScreenManager.RemoveScreen(pausedLevel);

            LevelLoadingScreen.Load(ScreenManager, false, e.PlayerIndex, pausedLevel.path);
        }

        void SaveGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            SaveLevelState();
        }

        void LoadGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadLevelState();

        }

        void OptionsGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
           
            // A null controlling player lets any controller use the options screen.
            ScreenManager.AddScreen(new OptionsScreen(pausedLevel), null);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This removes the level and
        /// goes back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            if (pausedLevel != null)
            {
                ScreenManager.RemoveScreen(pausedLevel);
                pausedLevel.Dispose();
            }

            // The level's content manager can still load after the level unloaded it.
            ScreenManager.AddScreen(new TileMenuScreen(ScreenManager, pausedLevel != null ? pausedLevel.Content : ScreenManager.Game.Content), null);
            
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to end this run" message box. This ends the level and
        /// exits every screen.
        /// </summary>
        void ConfirmEndRunMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The level is ended first, then every screen, this one included, is told to exit.
            pausedLevel.endLevel();

            // Clear the screen stack
            foreach (GameScreen screen in ScreenManager.GetScreens())
            {
                screen.ExitScreen();
            }
            ExitScreen();
        }


        #endregion
        public override void Draw(GameTime gameTime)
        {

            // Dims the game underneath to about two thirds of the transition alpha, e.g. 255
            // becomes 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            if (isOnTop)
            {
                base.Draw(gameTime);
            }
        }


        #region File Managment

        private void SaveLevelState()
        {
            this.pausedLevel.getState(this.pausedLevel.lastTime);
        }
        private void LoadLevelState()
        {
        }

        #endregion

    }
}
