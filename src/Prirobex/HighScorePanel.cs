/*
 * Builds its rows once from Global.HighScoreData when constructed, so later changes to the table
 * need a new panel.
 */
using Microsoft.Xna.Framework.Content;
using UserInterfaceSample.Controls;

namespace Prirobex
{
    /// <summary>
    /// The local high-score table.
    /// </summary>
    public class HighScorePanel : PanelControl
    {
        public HighScorePanel(ContentManager content)
            : base(content)
        {
            HighScoreData data = Global.HighScoreData;
            // Empty slots score 0 and sort last, so the loop stops at the first one.
            for (int i = 0; i < HighScoreData.Count && data.Score[i] > 0; i++)
                Rows.Add((i + 1) + ". " + data.PlayerName[i] + "  " + data.Score[i] + "m");
        }
    }
}
