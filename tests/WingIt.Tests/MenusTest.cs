/*
 * Walks the screens reached from the main menu with taps and key presses on the shared game
 * fixture, and reads back what they show. Rows is the text list of the top screen's single
 * control. Tests set Global data or Scoreloop state first, then open a screen, act, and advance
 * frames so transitions finish before asserting. Replies for confirmation or input dialogs are
 * queued with game.Answer before the step that opens the dialog.
 */
using GameStateManagement;
using Microsoft.Xna.Framework.Input;
using Prirobex;
using Scoreloop.CoreSocial.API;
using UserInterfaceSample.Controls;
using Xunit;

namespace WingIt.Tests
{
    /// <summary>
    /// The screens the main menu opens: high scores, help and options.
    /// </summary>
    [Collection("Game")]
    public class MenusTest
    {
        readonly GameFixture game;

        public MenusTest(GameFixture game)
        {
            this.game = game;
        }

        List<string> Rows
        {
            // The cast throws unless the top screen is a SingleControlScreen, so Rows is read only
            // where a list is on top.
            get { return ((SingleControlScreen)game.Top).RootControl.Rows; }
        }

        [Fact]
        public void HighScoresListTheLocalTableUntilBack()
        {
            game.Run(() =>
            {
                Global.HighScoreData = ScoreManager.CreateHighScores();
                Global.HighScoreData.AddScore("Ann", 42);
                game.Open(new MainMenuScreen());

                // The tap at 555,320 must hit the high-scores entry, and 0.6 seconds lets its
                // transition finish.
                game.Tap(555, 320);
                game.Frames(0.6);
                // Each row reads rank, name, two spaces, then the score with an "m" suffix.
                Assert.Equal(new[] { "1. Ann  42m" }, Rows);

                game.Press(Keys.Escape);
                game.Frames(0.1);
                Assert.IsType<MainMenuScreen>(game.Top);
            });
        }

        [Fact]
        public void TodayAndGlobalLoadTheirLeaderboards()
        {
            game.Run(() =>
            {
                // Bringing the network up and running a frame signs a user in before scores are
                // submitted.
                NetworkManager.Instance.OnNetworkChanged(true);
                game.Frames(0.1);
                ScoreloopClient.Scores.Clear();
                ScoreloopManager.SubmitScore(500, 0, false);
                game.Frames(0.1);
                // Backdating the first score to yesterday keeps it off the Today board but leaves
                // it on the Global one.
                ScoreloopClient.Scores[0].Time = DateTime.Today.AddDays(-1);
                ScoreloopManager.SubmitScore(300, 0, false);
                string login = ScoreloopManager.User.Login;

                game.Open(new HighScoreScreen());
                // The tap at 455,90 loads the Today board; Rows shows "Loading..." until a frame
                // passes.
                game.Tap(455, 90);
                Assert.Equal(new[] { "Loading..." }, Rows);
                game.Frames(0.1);
                Assert.Equal(new[] { "1. " + login + "  300m" }, Rows);

                // Down then Enter switches to the Global board, which lists both scores with the
                // highest first.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.Frames(0.1);
                Assert.Equal(new[] { "1. " + login + "  500m", "2. " + login + "  300m" }, Rows);

                // With no user, the board shows the not-connected text at once, with no frame
                // needed.
                ScoreloopManager.User = null;
                game.Tap(455, 90);
                Assert.Equal(new[] { "Not connected to Scoreloop" }, Rows);
            });
        }

        [Fact]
        public void HelpClosesOnBack()
        {
            game.Run(() =>
            {
                game.Open(new MainMenuScreen());
                game.Tap(345, 345);
                game.Frames(0.1);
                Assert.IsType<Fly.HelpScreen>(game.Top);

                game.Press(Keys.Escape);
                game.Frames(0.1);
                Assert.IsType<MainMenuScreen>(game.Top);
            });
        }

        [Fact]
        public void OptionsTogglesTakeEffectAndAreSaved()
        {
            game.Run(() =>
            {
                // With music off, PlayMusic must not start the song.
                Global.Settings.IsMusicEnabled = Global.Settings.IsSoundEnabled = Global.Settings.IsVibrationEnabled = false;
                AudioManager.PlayMusic(AudioManager.LoadSong("../Movement Proposition"), true);
                Assert.False(AudioManager.IsSongPlaying);

                game.Open(new MainMenuScreen());
                // The top-right tap opens options; after the transition, Enter toggles the first
                // entry, music, so the same call now plays.
                game.Tap(750, 15);
                game.Frames(0.6);
                game.Press(Keys.Enter);
                AudioManager.PlayMusic(AudioManager.LoadSong("../Movement Proposition"), true);
                Assert.True(AudioManager.IsSongPlaying);

                // Turning music back off also stops the song that is already playing.
                game.Press(Keys.Enter);
                game.Frames(0.1);
                Assert.False(AudioManager.IsSongPlaying);

                // Two Downs reach the third entry, vibration; turning it on vibrates for 500 ms.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Contains("[Vibrate] 500 ms", game.Output.ToString());

                // A fresh Settings load shows the toggles were saved as well as applied.
                Settings saved = new Settings();
                saved.Load();
                Assert.False(saved.IsMusicEnabled);
                Assert.True(saved.IsVibrationEnabled);
            });
        }

        [Fact]
        public void ResetScoresAsksThenEmptiesTheTable()
        {
            game.Run(() =>
            {
                Global.HighScoreData = ScoreManager.CreateHighScores();
                Global.HighScoreData.AddScore("Ann", 42);
                game.Open(new OptionsMenuScreen());

                // Entry 3 is reset scores; answering "0" declines the confirmation, so the score
                // stays.
                game.Answer("0");
                game.Select(3);
                Assert.Equal(42, Global.HighScoreData.Score[0]);

                // Answering "1" confirms, which empties the table and deletes its file.
                game.Answer("1");
                game.Select(3);
                Assert.Equal(0, Global.HighScoreData.Score[0]);
                Assert.False(ScoreManager.IsFileCreated);
            });
        }

        [Fact]
        public void TheAccountEntrySignsInThenUpdatesTheAccount()
        {
            game.Run(() =>
            {
                NetworkManager.Instance.OnNetworkChanged(true);
                game.Frames(0.1);
                // Clearing the user makes the last entry read "Not Connected".
                ScoreloopManager.User = null;
                game.Open(new OptionsMenuScreen());
                MenuEntry account = ((MenuScreen)game.Top).MenuEntries.Last();
                Assert.Equal("Not Connected", account.Text);

                // With no user, choosing entry 4 signs in and the entry then shows the login.
                game.Select(4);
                game.Frames(0.1);
                Assert.Equal(ScoreloopManager.User.Login, account.Text);

                // With a user signed in, entry 4 asks for a name and an email; the replies update
                // the account, and the options screen stays on top.
                game.Answer("Zed", "zed@example.com");
                game.Select(4);
                game.Frames(0.1);
                Assert.Equal("Zed", account.Text);
                Assert.Equal("zed@example.com", ScoreloopManager.User.Email);
                Assert.IsType<OptionsMenuScreen>(game.Top);
            });
        }
    }
}
