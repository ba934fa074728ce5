/*
 * The entries, the title and the selection live in a menu object made in the constructor; this
 * screen passes it each frame's input and update, checks for a cancel itself, and draws. Entry
 * positions are set again on every Draw, and the title is drawn after the entries inside the same
 * sprite batch. Subclasses add to MenuEntries and can override OnCancel, the layout or DrawTitle.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Prirobex;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// A screen holding a menu: the keys move the selection and pick an entry, a tap picks the
    /// entry under it, and Back cancels.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// The properties below read straight through to this object, so it must exist before they
        /// are used.
        /// </summary>
        MenuManager menu;

        #endregion

        #region Properties

        protected internal IList<MenuEntry> MenuEntries
        {
            get { return menu.MenuEntries; }
        }

        protected string menuTitle
        {
            get { return menu.Title; }
        }

        #endregion

        #region Initialization

        public MenuScreen(string menuTitle)
        {
            menu = new MenuManager(this, menuTitle);

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // AddScreen copies this to the touch panel when the screen is pushed, so only taps
            // reach the menu.
            EnabledGestures = GestureType.Tap;
        }

        #endregion

        #region Handle Input

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // Both input paths run every frame the screen has focus, before the cancel check.
            menu.HandlePCInput(input);
            menu.HandleTouchInput(input);

            PlayerIndex playerIndex;
            // An Escape, Back or B press calls the virtual OnCancel with the player who pressed
            // it.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                OnCancel(playerIndex);
        }

        /// <summary>
        /// Back closes the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Lets an entry's Selected event cancel the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Its signature matches EventHandler<PlayerIndexEventArgs>, so it can be hooked to an
            // entry's Selected to let that entry cancel the menu.
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Stacks the entries down the middle of the screen.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
            // The first entry starts 175 pixels down, below the title drawn at 80.
            Vector2 position = new Vector2(0, 175);

            foreach (MenuEntry menuEntry in MenuEntries)
            {
                // Integer division centres each entry; e.g. a 480-wide viewport and a 200-wide
                // entry give X = 140.
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2;
                menuEntry.Position = position;
                // The next entry sits below this one by its own height plus a 20-pixel gap.
                position.Y += menuEntry.GetHeight(this) + 20;
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            menu.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Running the layout each Draw keeps positions right when entry text or viewport size
            // changes.
            UpdateMenuEntryLocations();

            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // The entry whose index matches the menu's selected one pulses.
            for (int i = 0; i < MenuEntries.Count; i++)
                MenuEntries[i].Draw(this, i == menu.SelectedEntry, gameTime);

            Vector2 titlePosition = new Vector2(graphics.Viewport.Width / 2, 80);
            DrawTitle(spriteBatch, titlePosition, ScreenManager.Font, graphics, new Color(192, 192, 192) * TransitionAlpha);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws the title centred on position.X, its top at position.Y.
        /// </summary>
        public virtual void DrawTitle(SpriteBatch spriteBatch, Vector2 position, SpriteFont font, GraphicsDevice graphics, Color color)
        {
            // An origin at half the text width centres it on position.X; a zero y origin keeps its
            // top at position.Y.
            Vector2 origin = new Vector2(font.MeasureString(menuTitle).X / 2, 0);
            spriteBatch.DrawString(font, menuTitle, position, color, 0, origin, 1, SpriteEffects.None, 0);
        }

        #endregion
    }
}
