#region Using Statements

using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Prirobex;

#endregion

namespace Fly
{
    /// <summary>
    /// A full-screen help image that closes on a new A button press from the controlling player.
    /// </summary>
    public class HelpScreen : GameScreen
    {
        Sprite background;

        #region Initialization

        public HelpScreen()
        {
        }


        /// <summary>
        /// The image loads only on a fresh activation; a preserved instance keeps it.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                background = new Sprite(content.Load<Texture2D>("Interface/help"));
            }
        }


        #endregion

        #region Update and Draw
        /// <summary>
        /// Handles input for the help screen. Pressing A exits this screen.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;
            
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
            // The base still sees this frame's input even after ExitScreen has been requested.
            base.HandleInput(gameTime, input);
        }

        /// <summary>
        /// Draws the help screen. The game state doesnt matter since this screen
        /// will be on top of whatever the last game state was in (Paused)
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // Drawn with the shared Global.SpriteBatch at the origin, so the image covers whatever
            // screen is beneath.
            Global.SpriteBatch.Begin();
            Global.SpriteBatch.Draw(background.Texture, Vector2.Zero, Color.White);
            Global.SpriteBatch.End();
            base.Draw(gameTime);
        }
  #endregion
    }
}
