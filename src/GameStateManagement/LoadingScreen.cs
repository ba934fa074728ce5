/*
 * Load makes every current screen exit and pushes a LoadingScreen on top. Each Update it waits
 * until its own transition on is done and it is the only screen left, then removes itself and adds
 * the new screens.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Swaps one set of screens for another: every screen exits, and once they are gone the new
    /// ones are added. A slow load shows "Loading..." meanwhile.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// When false Draw shows nothing, but the swap still waits for the old screens to go.
        /// </summary>
        bool loadingIsSlow;
        GameScreen[] screensToLoad;

        #endregion

        #region Initialization

        LoadingScreen(bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            // ScreenManager saves only serializable screens, so a deactivation mid-swap does not
            // store this one.
            IsSerializable = false;
        }

        public static void Load(ScreenManager screenManager, bool loadingIsSlow, PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // ExitScreen removes a screen at once if it has no off time, otherwise marks it
            // exiting, so some old screens may linger through their off transition.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            screenManager.AddScreen(new LoadingScreen(loadingIsSlow, screensToLoad), controllingPlayer);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Back does not stop a load.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // A length of 1 means every old screen has finished exiting; Active means this
            // screen's own half-second transition on is over.
            if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Length == 1)
            {
                // Removing itself first leaves the new screens alone in the list, and each
                // AddScreen sets the touch panel's gestures, so the last screen added wins.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                    ScreenManager.AddScreen(screen, ControllingPlayer);

                // Loading may take long, so the elapsed time is reset to keep the next update from
                // seeing that gap.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (!loadingIsSlow)
                return;

            const string message = "Loading...";
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // Centres the text; e.g. an 800 by 480 viewport and a 160 by 30 message give (320,
            // 225).
            Vector2 textPosition = (new Vector2(viewport.Width, viewport.Height) - font.MeasureString(message)) / 2;

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.DrawString(font, message, textPosition, Color.White * TransitionAlpha);
            ScreenManager.SpriteBatch.End();
        }

        #endregion
    }
}
