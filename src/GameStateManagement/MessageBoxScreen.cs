/*
 * Shows a popup message over the screens beneath it and reports whether the player confirmed or
 * cancelled. The constructor can append the control hint text, and Activate loads the gradient
 * backdrop. HandleInput raises Accepted or Cancelled and then closes the box. Draw dims everything
 * below and draws the text centered on a padded background. Both the backdrop and the text fade in
 * and out over the 0.2 second transitions.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    internal class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        Texture2D gradientTexture;

        #endregion

        #region Events

        /// <summary>
        /// Raised just before the screen exits. Either event may have no subscribers, so each call
        /// is null-checked.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Constructor

        public MessageBoxScreen(string message)
            : this(message, true)
        { }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                this.message = message + "\n" +
                               "A button, Space, Enter = ok\n" +
                               "B button, Esc = cancel";
            }
            else
            {
                this.message = message;
            }

            // As a popup, it leaves the screens below in place, and Draw then darkens them.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        #region Content

        public override void Activate(bool instancePreserved)
        {
            // A preserved instance still holds the texture, so it is loaded only on a fresh
            // activation.
            if (!instancePreserved)
            {
                ContentManager content = ScreenManager.Game.Content;

                gradientTexture = content.Load<Texture2D>("gradient");
            }
        }

        #endregion

        #endregion

        #region Handle Input

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // Select is checked first, so if select and cancel are both pressed in one frame, only
            // Accepted fires.
            if (input.IsMenuSelect(ControllingPlayer, out _))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(PlayerIndex.One));

                ExitScreen();
            }
            else
            {
                PlayerIndex playerIndex;

                if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                {
                    if (Cancelled != null)
                        Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                    ExitScreen();
                }
            }
        }


        #endregion

        #region Draw

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // Centering example: an 800 by 480 viewport with text measuring 200 by 50 puts the
            // text at (300, 215).
            Vector2 textSize = font.MeasureString(message);
            // From that position, the backdrop becomes a 264 by 82 rectangle at (268, 199). It
            // adds 32 pixels on the left and right and 16 above and below.
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            Rectangle bkgrRect = new Rectangle((int)textPosition.X - 32,
                    (int)textPosition.Y - 16, (int)textSize.X + 64, (int)textSize.Y + 32);

            // Multiplying white by TransitionAlpha fades the backdrop and text together. When
            // fully on, the dimming of the screens beneath uses two thirds of that alpha.
            Color color = Color.White * TransitionAlpha;

            spriteBatch.Begin();

            spriteBatch.Draw(gradientTexture, bkgrRect, color);

            spriteBatch.DrawString(font, message, textPosition, color);

            spriteBatch.End();
        }


        #endregion
    }
}
