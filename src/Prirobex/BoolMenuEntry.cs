using GameStateManagement;
using Microsoft.Xna.Framework;

namespace Prirobex
{
    /// <summary>
    /// A menu entry that switches a setting on and off and shows its state.
    /// </summary>
    public class BoolMenuEntry : MenuEntry
    {
        string label;
        bool value;

        public bool Value
        {
            get { return value; }
            set
            {
                this.value = value;
                Text = label + ": " + (value ? "On" : "Off");
            }
        }

        public BoolMenuEntry(string label)
            : base(label)
        {
            this.label = label;
            Value = false;
        }

        /// <summary>
        /// Flips the value before the Selected handlers read it.
        /// </summary>
        protected internal override void OnSelectEntry(PlayerIndex playerIndex)
        {
            Value = !Value;
            base.OnSelectEntry(playerIndex);
        }
    }
}
