/*
 * Shows a whole-second countdown as a popup in the middle of the screen and removes itself when
 * the count reaches zero. The constructor sets the total. Update works out the remaining seconds
 * from the game time elapsed since its first call, and Draw renders that number. Pressing pause
 * replaces the countdown with the pause menu, so the countdown does not resume afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

using Prirobex;

namespace Fly
{
    public class CountdownScreen : GameScreen
    {
        /// <summary>
        /// Total game time in milliseconds at the first Update call. Zero means the countdown has
        /// not started yet.
        /// </summary>
        double countdownStarted;
        float duration;
        int currentSecond;

        SpriteFont font;

        public CountdownScreen(int numSeconds)
        {
            this.IsPopup = true;
            // Marks the screen as one that is not saved with the screen stack.
            this.IsSerializable = false;
            // Duration is kept in milliseconds, so 3 seconds gives 3000, and currentSecond starts
            // at the full count.
            duration = numSeconds * 1000;
            currentSecond = numSeconds;
        }

        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
                font = ScreenManager.Game.Content.Load<SpriteFont>("Font/jingBig");

            base.Activate(instancePreserved);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            double currentTime = gameTime.TotalGameTime.TotalMilliseconds;
            if (countdownStarted == 0)
                countdownStarted = currentTime;

            float elapsedTime = (float)(currentTime - countdownStarted);
            int elapsedSeconds = (int)(elapsedTime / 1000);

            // Truncation keeps each digit up for a full second. With 3000 ms, 1500 ms elapsed
            // gives 1 elapsed second and shows 2. At 3000 ms the count reaches 0 and the screen
            // exits.
            currentSecond = (int)(duration / 1000) - elapsedSeconds;

            if (currentSecond == 0)
                ExitScreen();

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            if (input.IsPauseGame(ControllingPlayer))
            {
                this.ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                this.ExitScreen();
            }

            base.HandleInput(gameTime, input);
            
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Vector2 strPos = Global.ScreenCenter - (font.MeasureString(currentSecond.ToString()) / 2);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, currentSecond.ToString(), strPos, Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
