/*
 * Shows a red splash for five seconds of game time with ads turned off, then replaces itself with
 * the main menu.
 */
using System.Windows;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Prirobex;

namespace Fly
{
    public class SplashScreen : GameScreen
    {
        public SplashScreen()
        {
            // GameplayScreen's constructor turns ads back on.
            AdManager.AdsEnabled = false;
        }

        double startTime;
        MainMenuScreen mms;

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Zero means not started: the first Update stores the start time and builds the menu
            // ahead of time. If TotalMS itself reads zero, this setup repeats on the next frame.
            if (startTime == 0)
            {
                startTime = Global.TotalMS;

                mms = new MainMenuScreen();
            }
            
            if ((Global.TotalMS - startTime >= 5000) && startTime != 0)
            {
                ExitScreen();
                if (mms != null)
                {
                    ScreenManager.AddScreen(mms, ControllingPlayer);
                }
                else
                {
                    LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new MainMenuScreen());
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        
        public override void Draw(GameTime gameTime)
        {
            Global.Graphics.GraphicsDevice.Clear(Color.Red);
            base.Draw(gameTime);
        }
    }
}
