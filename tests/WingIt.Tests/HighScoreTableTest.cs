/*
 * Checks the local high-score table and the sound settings as they come back from storage. Each
 * test writes through ScoreManager or Settings and then reads through a fresh load, so the asserts
 * cover what was persisted and not only the object in memory.
 */
using Prirobex;
using Xunit;

namespace WingIt.Tests
{
    /// <summary>
    /// The local high-score table and the settings, as kept in storage.
    /// </summary>
    public class HighScoreTableTest
    {
        [Fact]
        public void AScoreTakesItsPlaceAndSurvivesARestart()
        {
            HighScoreData table = ScoreManager.CreateHighScores();
            // AddScore returns the zero-based rank where the score lands: 100 takes 0 and 50 takes
            // 1.
            Assert.Equal(0, table.AddScore("Ann", 100));
            Assert.Equal(1, table.AddScore("Bob", 50));

            // 70 falls between 100 and 50, so it takes rank 1 and pushes Bob down to 2.
            Assert.Equal(1, table.AddScore("Cid", 70));

            HighScoreData saved = ScoreManager.LoadHighScores();
            // Unused slots load as an empty name with a zero score.
            Assert.Equal(new[] { "Ann", "Cid", "Bob", "" }, saved.PlayerName.Take(4));
            Assert.Equal(new[] { 100, 70, 50, 0 }, saved.Score.Take(4));
        }

        [Fact]
        public void AFullTableDropsItsLowestAndTurnsAwayLowerScores()
        {
            HighScoreData table = ScoreManager.CreateHighScores();
            // Fills every slot with 10, 20, up to Count times 10, so the lowest kept score is 10.
            for (int i = 1; i <= HighScoreData.Count; i++)
                table.AddScore("P" + i, i * 10);

            // A score equal to the lowest is turned away with -1, and so is zero.
            Assert.Equal(-1, table.AddScore("Low", 10));
            Assert.Equal(-1, table.AddScore("None", 0));
            // Index 5 means five scores stay above 55, which is 100 down to 60 when Count is 10.
            Assert.Equal(5, table.AddScore("Mid", 55));

            // Adding 55 dropped 10, so the bottom slot now holds 20.
            Assert.Equal(20, ScoreManager.LoadHighScores().Score[HighScoreData.Count - 1]);
        }

        [Fact]
        public void ResetLeavesAnEmptyTable()
        {
            ScoreManager.CreateHighScores().AddScore("Ann", 100);

            ScoreManager.DeleteHighScores();

            Assert.False(ScoreManager.IsFileCreated);
            // After a delete, a load gives a table of all zeros.
            Assert.Equal(new int[HighScoreData.Count], ScoreManager.LoadHighScores().Score);
        }

        [Fact]
        public void SettingsSurviveARestart()
        {
            Settings settings = new Settings { IsMusicEnabled = false, IsSoundEnabled = true, IsVibrationEnabled = false };
            settings.Save();

            Settings saved = new Settings();
            saved.Load();

            Assert.False(saved.IsMusicEnabled);
            Assert.True(saved.IsSoundEnabled);
            Assert.False(saved.IsVibrationEnabled);
        }
    }
}
