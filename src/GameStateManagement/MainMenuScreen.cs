#region Using Statements
using Fly;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Prirobex;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Static, so it stays false for the rest of the process once any main menu has been
        /// active; constructing a new MainMenuScreen does not reset it.
        /// </summary>
        public static bool FirstTime = true;
        #region Fields

        private Sprite background;
        private Sprite settingsButton;

        MenuEntry playGameMenuEntry;
        MenuEntry helpMenuEntry;
        MenuEntry scoresMenuEntry;
        MenuEntry settingsMenuEntry;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen() : base("")
        {
            // Create our menu entries.
            playGameMenuEntry = new MenuEntry("PLAY GAME\nPLAY GAME\nPLAY GAME");
            helpMenuEntry = new MenuEntry("HELP/OPTIONS\nHELP/OPTIONS\nHELP/OPTIONS");
            scoresMenuEntry = new MenuEntry("HIGH SCORES\nHIGH SCORES\nHIGH SCORES");
            settingsMenuEntry = new MenuEntry("SET\nSET");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            helpMenuEntry.Selected += helpMenuEntry_Selected;
            scoresMenuEntry.Selected += scoresMenuEntry_Selected;
            settingsMenuEntry.Selected += settingsMenuEntry_Selected;
            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(helpMenuEntry);
            MenuEntries.Add(scoresMenuEntry);
            MenuEntries.Add(settingsMenuEntry);
            // Ads are switched on whenever a main menu is built, because GameOverScreen switches
            // them off. On an 800-wide screen the centre X is 400, so the ad sits at (160, 10).
            AdManager.AdsEnabled = true;
            AdManager.AdPosition = new Vector2(Global.ScreenCenter.X - 240, 10);


        }

        void settingsMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the Scores menu entry is selected.
        /// </summary>
        void scoresMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighScoreScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// Textures load only on a fresh activation; a preserved instance keeps its sprites, and an
        /// existing content manager is reused.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                // Load the menu textures.
                background = new Sprite(content.Load<Texture2D>("Interface/bg"));
                settingsButton = new Sprite(content.Load<Texture2D>("Interface/setting"));



            }

            // The cursor is shown only while this menu is active; Deactivate hides it again.
            ScreenManager.Game.IsMouseVisible = true;

        }

        /// <summary>
        /// The base layout runs first and these fixed pixel positions then overwrite it. The
        /// settings entry position also places the settings button texture in Draw.
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            base.UpdateMenuEntryLocations();
            playGameMenuEntry.Position = new Vector2(100, 300);
            helpMenuEntry.Position = new Vector2(340, 340);
            scoresMenuEntry.Position = new Vector2(550, 315);
            settingsMenuEntry.Position = new Vector2(744, 8);
        }


        public override void Deactivate()
        {
            ScreenManager.Game.IsMouseVisible = false;
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(
                ScreenManager,
                true, e.PlayerIndex,
                new GameplayScreen());
        }


        /// <summary>
        /// Event handler for when the Help menu entry is selected.
        /// </summary>
        void helpMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HelpScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// When the user cancels the main menu, exit the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Cancel on the main menu exits the game at once, with no confirmation prompt.
            ScreenManager.Game.Exit();
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the main menu screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Cleared on the first update in which this screen is fully active rather than
            // transitioning.
            if (FirstTime && ScreenState == ScreenState.Active)
            {
                FirstTime = false;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        }

        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Layout is reapplied every frame so the fixed positions hold before anything is
            // drawn.
            UpdateMenuEntryLocations();
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;




            // This override does not call base.Draw, so this method draws only the background and
            // the settings button texture.
            spriteBatch.Begin();
            spriteBatch.Draw(background.Texture, Vector2.Zero, Color.White);
            spriteBatch.Draw(settingsButton.Texture, settingsMenuEntry.Position, Color.White);

            spriteBatch.End();
        }


        #endregion
    }
}
