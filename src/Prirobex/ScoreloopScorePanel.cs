/*
 * Fills the panel's rows from the Scoreloop leaderboard of the chosen scope. ForceUpdate shows a
 * placeholder row, and the callback replaces it with ranked scores once ScoreloopManager hands
 * them on during its Update.
 */
using Microsoft.Xna.Framework.Content;
using UserInterfaceSample.Controls;

namespace Prirobex
{
    /// <summary>
    /// One of Scoreloop's leaderboards, loaded on ForceUpdate.
    /// </summary>
    public class ScoreloopScorePanel : PanelControl
    {
        ScoreloopManager.LeaderboardTimeScopes scope;

        public ScoreloopScorePanel(ContentManager content, ScoreloopManager.LeaderboardTimeScopes scope)
            : base(content)
        {
            this.scope = scope;
        }

        /// <summary>
        /// Loads the leaderboard again; the rows follow once Scoreloop answers.
        /// </summary>
        public void ForceUpdate()
        {
            Rows.Clear();
            // Without a signed-in user there is nothing to load, so a single notice row is left.
            if (ScoreloopManager.User == null)
            {
                Rows.Add("Not connected to Scoreloop");
                return;
            }

            Rows.Add("Loading...");
            // Offline, LoadScores skips the call and "Loading..." stays.
            ScoreloopManager.LoadScores(scope, scores =>
            {
                Rows.Clear();
                for (int i = 0; i < scores.Count; i++)
                    Rows.Add((i + 1) + ". " + scores[i].User.Login + "  " + scores[i].Result + "m");
            });
        }
    }
}
