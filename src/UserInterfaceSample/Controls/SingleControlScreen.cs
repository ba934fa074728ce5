/*
 * Passes each frame's update, input and draw from the screen manager to one panel control, drawing
 * it between Begin and End on the manager's shared SpriteBatch.
 */
#region Using Statements
using GameStateManagement;
using Microsoft.Xna.Framework;
#endregion

namespace UserInterfaceSample.Controls
{
    /// <summary>
    /// A screen that hands its update, input and drawing to one control.
    /// </summary>
    public class SingleControlScreen : GameScreen
    {
        /// <summary>
        /// This must be set before the screen is first updated, given input or drawn, since all
        /// three call it without a null check.
        /// </summary>
        public PanelControl RootControl { get; set; }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            RootControl.Update(gameTime);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            RootControl.HandleInput(input);
            base.HandleInput(gameTime, input);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();
            RootControl.Draw(ScreenManager.SpriteBatch);
            ScreenManager.SpriteBatch.End();
        }
    }
}
