using System;

namespace Prirobex
{
    /// <summary>
    /// The local high-score table, best first. An empty slot has no name and a score of 0.
    /// </summary>
    public class HighScoreData
    {
        public const int Count = 10;

        public string[] PlayerName = new string[Count];
        public int[] Score = new int[Count];

        /// <summary>
        /// The name a new score is recorded under.
        /// </summary>
        public string DefaultName = "Player";

        public HighScoreData()
        {
            for (int i = 0; i < Count; i++)
                PlayerName[i] = "";
        }

        /// <summary>
        /// Puts the score in its place, moving the lower ones down, and saves the table. Returns
        /// the slot taken, or -1 when the score beats none in the table.
        /// </summary>
        public int AddScore(string name, int score)
        {
            int slot = Array.FindIndex(Score, s => score > s);
            if (slot < 0)
                return -1;

            Array.Copy(PlayerName, slot, PlayerName, slot + 1, Count - slot - 1);
            Array.Copy(Score, slot, Score, slot + 1, Count - slot - 1);
            PlayerName[slot] = name;
            Score[slot] = score;

            ScoreManager.SaveHighScores(this);
            return slot;
        }
    }
}
