using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Prirobex
{
    /// <summary>
    /// The phone's dialogs, waited for.
    /// </summary>
    public static class GuideHelper
    {
        public static void ShowOKAlertMessageBox(string title, string text)
        {
            Guide.EndShowMessageBox(Guide.BeginShowMessageBox(title, text, new[] { "OK" }, 0, MessageBoxIcon.Alert, null, null));
        }

        /// <summary>
        /// The text entered, or null when the dialog is cancelled.
        /// </summary>
        public static string ShowKeyboardInput(string title, string description, string defaultText)
        {
            return Guide.EndShowKeyboardInput(Guide.BeginShowKeyboardInput(PlayerIndex.One, title, description, defaultText, null, null));
        }
    }
}
