#region Using Statements
using System;
using System.Linq;
using System.Xml.Serialization;
using Fly;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Prirobex;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    public class PauseMenuScreen : MenuScreen
    {
        #region Fields

        MenuEntry resumeGameMenuEntry;
        MenuEntry quitGameMenuEntry;
        private float yStart;
        private SpriteFont font;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen() : base("Paused")
        {
            // Music pauses when the menu is built and resumes in OnCancel.
            AudioManager.PauseMusic();


            // Create our menu entries.
            resumeGameMenuEntry = new MenuEntry("Resume >");
            quitGameMenuEntry = new MenuEntry("< Menu");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += base.OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
            // Ads are shown while paused.
            AdManager.AdsEnabled = true;

        }


        public override void Activate(bool instancePreserved)
        {
            // A resume countdown that is still running is removed when the pause menu comes up
            // again, so pausing mid-countdown leaves no countdown behind.
            if (ScreenManager.GetScreens().OfType<CountdownScreen>().Count() > 0)
            {
                foreach (var s in ScreenManager.GetScreens())
                {
                    if (s is CountdownScreen)
                        ScreenManager.RemoveScreen(s);
                }
            }

            if (!instancePreserved)
            {
                // The title font comes from the game's shared content manager and loads only on a
                // fresh activation.
                font = ScreenManager.Game.Content.Load<SpriteFont>("Font/jing");
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // A 3-count countdown runs before play resumes, but only while a game is in progress;
            // music resumes either way.
            if (!Global.IsGameOver)
            {
                ScreenManager.AddScreen(new CountdownScreen(3), playerIndex);
            }
            AudioManager.ResumeMusic();
            base.OnCancel(playerIndex);
            
        }

        /// <summary>
        /// Updates the positions of the menu entries.
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            base.UpdateMenuEntryLocations();

            // Example: with the resume entry 100 wide, the quit entry 80 wide and centre X 400,
            // menuWidth is 380. Quit then sits at X 210 and resume at 210 + 80 + 200 = 490.
            float titleHeight = font.MeasureString(menuTitle).Y + 50;
            // Calculate the widths of the menu entries
            float menuWidth = resumeGameMenuEntry.GetWidth(this) + 200 + quitGameMenuEntry.GetWidth(this);
            // quit menu entry is at the far left 
            quitGameMenuEntry.Position = new Vector2(Global.ScreenCenter.X - menuWidth / 2, yStart + titleHeight);
            // 200 pixel gap between the menu entries
            resumeGameMenuEntry.Position = new Vector2(quitGameMenuEntry.Position.X + quitGameMenuEntry.GetWidth(this) + 200, yStart + titleHeight);

            // store the start position of the menu as a whole
            var menuHeight = titleHeight + quitGameMenuEntry.GetHeight(this);
            // yStart is computed after the entries are placed, so each layout uses the value from
            // the previous call, and the first layout uses 0. For example, a title height of 90,
            // an entry height of 40 and centre Y 240 give a yStart of 175.
            yStart = Global.ScreenCenter.Y - (menuHeight / 2);

        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the title with a drop shadow.
        /// </summary>
        public override void DrawTitle(SpriteBatch spriteBatch, Vector2 position, SpriteFont font, GraphicsDevice graphics, Color color)
        {

            color = Color.White;
            font = this.font;

            // The title is always drawn at yStart, whatever Y the caller passes in.
            position.Y = yStart;

            // The grey copy, 3 px right and down, is drawn first so the white title sits on top as
            // a drop shadow.
            base.DrawTitle(spriteBatch, position + new Vector2(3), font, graphics, Color.Gray);
            base.DrawTitle(spriteBatch, position, font, graphics, color);

        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Button index 1 is "yes"; "no" at index 0 is the default.
            Guide.BeginShowMessageBox("Exit Game", "Are you sure you want to quit this game?",
                                    new string[] { "no","yes" }, 0, MessageBoxIcon.Alert,
                                    r =>
                                    {
                                        var selOption = Guide.EndShowMessageBox(r);
                                        if (selOption == 1)
                                            Quit();
                                    }
                                    , null);
        }

        private void Quit()
        {

            LoadingScreen.Load(ScreenManager, false, null,
                                                   new MainMenuScreen());

        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure you
        /// want to quit" message box. This undoes the game we had been playing.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            Quit();
        }


        #endregion


    }
}
