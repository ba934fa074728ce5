/*
 * Drives the game-over screen on the shared game's thread and checks the results in the saved
 * high-score table, the console output written by the dialog and phone stubs, the in-memory
 * Scoreloop score list and ScoreloopManager's pending queue. The constructor resets that state
 * before each test, and Open sets the network up or down. The tests then tap, press keys and run
 * frames, and they run frames after a submit before checking, because client answers are only
 * handed on as frames run.
 */
using Fly;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Prirobex;
using Scoreloop.CoreSocial.API;
using Xunit;

namespace WingIt.Tests
{
    /// <summary>
    /// The game-over screen: the local table, the name, sharing and submitting online.
    /// </summary>
    [Collection("Game")]
    public class GameOverTest
    {
        readonly GameFixture game;

        public GameOverTest(GameFixture game)
        {
            this.game = game;
            // xUnit builds this class anew for each test while the game is shared, so the table,
            // the pending queue and the player's position are reset here, on the game's thread.
            // The tests expect a position of 42.9 to score 42.
            game.Run(() =>
            {
                Global.HighScoreData = ScoreManager.CreateHighScores();
                ScoreloopManager.PendingScores.Clear();
                WingItGame.PlayerPosition = new Vector2(42.9f, 3);
            });
        }

        /// <summary>
        /// Opens the game-over screen with the network up and signed in, or down.
        /// </summary>
        void Open(bool online)
        {
            // The network change goes in and frames run before the screen opens, so the screen
            // sees the new state. With the network up, opening signs in and sends one score, as
            // SubmitSignedInSendsTheScore counts.
            NetworkManager.Instance.OnNetworkChanged(online);
            game.Frames(0.1);
            game.Open(new GameOverScreen());
        }

        void Submit()
        {
            game.Tap(400, 460);
        }

        [Fact]
        public void TheScoreIsKeptRenamedAndShared()
        {
            game.Run(() =>
            {
                Open(false);
                Assert.Equal(42, ScoreManager.LoadHighScores().Score[0]);

                // The keyboard dialog stub reads this line from the console, so the name entered
                // is Ann.
                game.Answer("Ann");
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                HighScoreData saved = ScoreManager.LoadHighScores();
                Assert.Equal("Ann", saved.PlayerName[0]);
                Assert.Equal("Ann", saved.DefaultName);

                // The share stub prints the status, so sharing is checked through the captured
                // output.
                game.Press(Keys.A);
                Assert.Contains("[Share] I just scored 42 points", game.Output.ToString());
            });
        }

        [Fact]
        public void PlayAgainStartsARoundAndBackGoesToTheMainMenu()
        {
            game.Run(() =>
            {
                Open(false);
                game.Press(Keys.Enter);
                // Frames(1) runs 30 frames before the bottom screen is checked.
                game.Frames(1);
                Assert.IsType<GameplayScreen>(game.Screens.GetScreens()[0]);

                game.Open(new GameOverScreen());
                game.Press(Keys.Escape);
                game.Frames(1.2);
                Assert.IsType<MainMenuScreen>(game.Top);
            });
        }

        [Fact]
        public void SubmitSignedInSendsTheScore()
        {
            game.Run(() =>
            {
                int sent = ScoreloopClient.Scores.Count;
                Open(true);
                Assert.NotNull(ScoreloopManager.User);
                Assert.Equal(sent + 1, ScoreloopClient.Scores.Count);

                Submit();
                // The tap pushes the loading screen at once. It gives way to the game-over screen
                // only after frames let the client's answer through.
                Assert.IsType<ScoreloopLoadingScreen>(game.Top);
                game.Frames(0.2);

                Assert.IsType<GameOverScreen>(game.Top);
                Assert.Equal(sent + 2, ScoreloopClient.Scores.Count);
                Assert.Equal(42, ScoreloopClient.Scores.Last().Result);
                Assert.Contains("Score Submitted", game.Output.ToString());
            });
        }

        [Fact]
        public void SubmitNotSignedInSignsInFirst()
        {
            game.Run(() =>
            {
                Open(true);
                ScoreloopManager.User = null;
                int sent = ScoreloopClient.Scores.Count;

                Submit();
                game.Frames(0.3);

                Assert.NotNull(ScoreloopManager.User);
                Assert.Equal(sent + 1, ScoreloopClient.Scores.Count);
                Assert.IsType<GameOverScreen>(game.Top);
            });
        }

        [Fact]
        public void ASignInThatWentUnansweredIsAnsweredOnce()
        {
            game.Run(() =>
            {
                Open(true);
                ScoreloopManager.User = null;
                Submit();
                NetworkManager.Instance.OnNetworkChanged(false);
                // These 465 frames, run with the network down, must bring back the game-over
                // screen although the sign-in was never answered.
                game.Frames(15.5);
                Assert.IsType<GameOverScreen>(game.Top);

                NetworkManager.Instance.OnNetworkChanged(true);
                Submit();
                // The count is taken after the tap but before any frame because answers wait for
                // frames. Exactly one new score shows the old sign-in did not submit again.
                int sent = ScoreloopClient.Scores.Count;
                game.Frames(0.3);

                Assert.Equal(sent + 1, ScoreloopClient.Scores.Count);
            });
        }

        [Fact]
        public void SubmitOfflineQueuesTheScoreOnce()
        {
            game.Run(() =>
            {
                Open(false);
                Submit();
                // A second tap must not put 42 in the queue twice.
                Submit();

                Assert.Equal(new[] { 42 }, ScoreloopManager.PendingScores);
                Assert.Contains("Score Submission Failed", game.Output.ToString());
            });
        }

        [Fact]
        public void AFailedSubmissionQueuesTheScoreOnce()
        {
            game.Run(() =>
            {
                Open(true);
                NetworkManager.Instance.OnNetworkChanged(false);
                // With a user set and the network down, the submit goes ahead and fails. This test
                // checks that this path queues the score only once.
                ScoreloopManager.User = new Scoreloop.CoreSocial.API.Model.User();

                Submit();
                game.Frames(0.2);
                Submit();
                game.Frames(0.2);

                Assert.Equal(new[] { 42 }, ScoreloopManager.PendingScores);
                Assert.IsType<GameOverScreen>(game.Top);
            });
        }
    }
}
