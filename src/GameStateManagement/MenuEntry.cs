#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// One line of a menu. A key press or a tap on it raises Selected.
    /// </summary>
    public class MenuEntry
    {
        #region Fields

        /// <summary>
        /// Eases toward 1 while the entry is selected and back to 0 after.
        /// </summary>
        float selectionFade;

        #endregion

        #region Properties

        public string Text { get; set; }

        /// <summary>
        /// The left end of the text's first line, at half its height.
        /// </summary>
        public Vector2 Position { get; set; }

        public Color Color { get; set; }

        /// <summary>
        /// Widens the tap area beyond the text: left, top, right and bottom.
        /// </summary>
        public Vector4 ExtraPadding { get; set; }

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Selected;

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization

        public MenuEntry(string text)
        {
            Text = text;
            Color = Color.White;
        }

        #endregion

        #region Update and Draw

        public virtual void Update(bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
            selectionFade = isSelected ? Math.Min(selectionFade + fadeSpeed, 1) : Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the text, pulsing while selected and fading with the screen's transition.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            SpriteFont font = screen.ScreenManager.Font;

            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            screen.ScreenManager.SpriteBatch.DrawString(font, Text, Position, Color * screen.TransitionAlpha, 0,
                origin, scale, SpriteEffects.None, 0);
        }

        public virtual int GetHeight(GameScreen screen)
        {
            return (int)screen.ScreenManager.Font.MeasureString(Text).Y;
        }

        public virtual int GetWidth(GameScreen screen)
        {
            return (int)screen.ScreenManager.Font.MeasureString(Text).X;
        }

        /// <summary>
        /// Whether a tap at point lands on the text or its ExtraPadding.
        /// </summary>
        public bool IsHit(GameScreen screen, Vector2 point)
        {
            float top = Position.Y - screen.ScreenManager.Font.LineSpacing / 2;
            return point.X >= Position.X - ExtraPadding.X &&
                   point.X <= Position.X + GetWidth(screen) + ExtraPadding.Z &&
                   point.Y >= top - ExtraPadding.Y &&
                   point.Y <= top + GetHeight(screen) + ExtraPadding.W;
        }

        #endregion
    }
}
