#region Using Statements
using System;
using System.Collections.Generic;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Prirobex;
#endregion

namespace UserInterfaceSample.Controls
{
    /// <summary>
    /// A column of text rows that scrolls by vertical drag and flick.
    /// </summary>
    public class PanelControl
    {
        #region Fields

        /// <summary>
        /// How fast a flick slows down, per second.
        /// </summary>
        const float FlickFriction = 4;

        protected internal readonly List<string> Rows = new List<string>();

        SpriteFont font;
        float scroll;
        float velocity;

        #endregion

        #region Properties

        /// <summary>
        /// The top left of the first row, before scrolling.
        /// </summary>
        public Vector2 Position { get; set; }

        #endregion

        #region Initialization

        public PanelControl(ContentManager content)
        {
            font = content.Load<SpriteFont>("Font/Font");
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// A drag moves the rows with the finger; a flick sets them gliding.
        /// </summary>
        public virtual void HandleInput(InputState input)
        {
            foreach (GestureSample gesture in input.Gestures)
            {
                if (gesture.GestureType == GestureType.VerticalDrag)
                {
                    scroll += gesture.Delta.Y;
                    velocity = 0;
                }
                else if (gesture.GestureType == GestureType.Flick)
                {
                    velocity = gesture.Delta.Y;
                }
            }
        }

        /// <summary>
        /// Glides and slows, and keeps the rows from leaving the screen.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            scroll += velocity * elapsed;
            velocity *= Math.Max(0, 1 - FlickFriction * elapsed);

            float lowest = Math.Min(0, Global.ScreenSize.Y - Position.Y - Rows.Count * font.LineSpacing);
            scroll = MathHelper.Clamp(scroll, lowest, 0);
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < Rows.Count; i++)
                spriteBatch.DrawString(font, Rows[i], Position + new Vector2(0, scroll + i * font.LineSpacing), Color.White);
        }

        #endregion
    }
}
