#region Using Statements
using System.Collections.Generic;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Prirobex
{
    /// <summary>
    /// The entries of a menu and their selection, for any screen: the keys move the selection and
    /// pick an entry, a tap picks the entry under it.
    /// </summary>
    public class MenuManager
    {
        #region Fields

        GameScreen screen;

        public delegate void OnPositionsUpdated();

        /// <summary>
        /// Raised by UpdateMenuEntryLocations: the screen places its entries.
        /// </summary>
        public event OnPositionsUpdated PositionsUpdated;

        #endregion

        #region Properties

        public List<MenuEntry> MenuEntries { get; private set; }

        public string Title { get; private set; }

        public int SelectedEntry { get; private set; }

        #endregion

        #region Initialization

        public MenuManager(GameScreen screen, string title)
        {
            this.screen = screen;
            Title = title;
            MenuEntries = new List<MenuEntry>();
        }

        #endregion

        #region Public Methods

        public void UpdateMenuEntryLocations()
        {
            if (PositionsUpdated != null)
                PositionsUpdated();
        }

        /// <summary>
        /// Up and Down move the selection; Space or Enter picks the selected entry.
        /// </summary>
        public void HandlePCInput(InputState input)
        {
            if (MenuEntries.Count == 0)
                return;

            if (input.IsMenuUp(screen.ControllingPlayer))
                SelectedEntry = (SelectedEntry + MenuEntries.Count - 1) % MenuEntries.Count;

            if (input.IsMenuDown(screen.ControllingPlayer))
                SelectedEntry = (SelectedEntry + 1) % MenuEntries.Count;

            PlayerIndex playerIndex;
            if (input.IsMenuSelect(screen.ControllingPlayer, out playerIndex))
                MenuEntries[SelectedEntry].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// A tap picks the first entry it lands on.
        /// </summary>
        public void HandleTouchInput(InputState input)
        {
            foreach (GestureSample gesture in input.Gestures)
            {
                if (gesture.GestureType != GestureType.Tap)
                    continue;

                MenuEntry tapped = MenuEntries.Find(entry => entry.IsHit(screen, gesture.Position));
                if (tapped != null)
                {
                    SelectedEntry = MenuEntries.IndexOf(tapped);
                    tapped.OnSelectEntry(PlayerIndex.One);
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < MenuEntries.Count; i++)
                MenuEntries[i].Update(i == SelectedEntry, gameTime);
        }

        #endregion
    }
}
