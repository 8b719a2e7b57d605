using Microsoft.Xna.Framework;

namespace SelvaLix
{
    class LevelWinScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// A popup, so the screens beneath stay visible and ScreenManager does not mark them as
        /// covered.
        /// </summary>
        public LevelWinScreen() : base("Paused")
        {
            IsPopup = true;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += this.QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you want to quit this game?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This exits all screens and
        /// returns to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // GetScreens returns a copy, so exiting screens during the loop does not disturb it.
            // Every screen, including this one, is told to exit before the tile menu is added.
            foreach (var screen in ScreenManager.GetScreens())
                screen.ExitScreen();

            ScreenManager.AddScreen(new TileMenuScreen(ScreenManager, ScreenManager.Game.Content), ScreenManager.controllingPlayer);
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darkens the screens underneath to two thirds of this screen's alpha; fully on (255)
            // gives 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            base.Draw(gameTime);
        }
        #endregion
    }
}
