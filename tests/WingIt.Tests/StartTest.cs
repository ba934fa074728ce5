/*
 * Checks the game start, a round of play, flapping, and the pause menu on the shared game fixture.
 * The constructor turns music, sound and vibration on, and xUnit builds a new instance for each
 * test. Other tests in the collection switch these settings off, and the media state and vibration
 * log asserted here depend on them being on.
 */
using Fly;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Prirobex;
using Xunit;

namespace WingIt.Tests
{
    /// <summary>
    /// The start, the main menu and a round of play.
    /// </summary>
    [Collection("Game")]
    public class StartTest
    {
        readonly GameFixture game;

        public StartTest(GameFixture game)
        {
            this.game = game;
            Global.Settings.IsMusicEnabled = Global.Settings.IsSoundEnabled = Global.Settings.IsVibrationEnabled = true;
        }

        [Fact]
        public void StartOpensTheMainMenu()
        {
            // StartScreen is what the fixture opened at launch, not the current top screen.
            Assert.IsType<MainMenuScreen>(game.StartScreen);
            Assert.Equal(ScreenState.Active, game.StartScreen.ScreenState);
            // The ad sits at 160,10 on the menu, and a round moves it to 320,410.
            Assert.Equal(new Vector2(160, 10), game.StartAdPosition);
        }

        [Fact]
        public void ARoundFliesRightUntilAHitEndsIt()
        {
            game.Run(() =>
            {
                game.StartRound();

                Assert.IsType<GameplayScreen>(game.Top);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal(new Vector2(320, 410), AdManager.AdPosition);
                // At round start, a static body stands at X 15.
                Assert.Contains(WingItGame.World.BodyList, b => b.IsStatic && b.Position.X == 15);

                float x = WingItGame.PlayerPosition.X;
                game.Frames(0.3);
                // In 0.3 seconds the bird must travel more than one unit to the right.
                Assert.True(WingItGame.PlayerPosition.X > x + 1);

                // Three more seconds with no input must end in a hit, which brings up game over, a
                // 500 ms vibration, and disabled ads.
                game.Frames(3);
                Assert.IsType<GameOverScreen>(game.Top);
                Assert.Contains("[Vibrate] 500 ms", game.Output.ToString());
                Assert.False(AdManager.AdsEnabled);
            });
        }

        [Fact]
        public void SpaceFlapsTheBirdUp()
        {
            game.Run(() =>
            {
                game.StartRound();
                // Single throws unless exactly one body is dynamic, which makes that body the
                // bird.
                var bird = WingItGame.World.BodyList.Single(b => !b.IsStatic);
                float falling = bird.LinearVelocity.Y;

                game.Press(Keys.Space);

                // A smaller Y velocity means upward here, so a flap must lower it.
                Assert.True(bird.LinearVelocity.Y < falling);
            });
        }

        [Fact]
        public void PauseFreezesPlayAndResumesAfterACountdown()
        {
            game.Run(() =>
            {
                game.StartRound();
                game.Press(Keys.Escape);
                // 0.6 seconds lets the pause menu finish coming in.
                game.Frames(0.6);

                Assert.IsType<PauseMenuScreen>(game.Top);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                float x = WingItGame.PlayerPosition.X;
                game.Frames(0.5);
                // While paused, half a second of frames must leave the bird where it was.
                Assert.Equal(x, WingItGame.PlayerPosition.X);

                game.Press(Keys.Escape);
                game.Frames(0.1);
                // Resuming goes through a countdown screen, and the music resumes at once rather
                // than after the countdown.
                Assert.Contains(game.Screens.GetScreens(), s => s is CountdownScreen);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);

                // 3.1 seconds outlasts the countdown, after which play moves the bird again.
                game.Frames(3.1);
                Assert.IsType<GameplayScreen>(game.Top);
                Assert.True(WingItGame.PlayerPosition.X > x);
            });
        }

        [Fact]
        public void MenuOnThePauseMenuAsksThenGoesToTheMainMenu()
        {
            game.Run(() =>
            {
                game.StartRound();
                game.Press(Keys.Escape);
                game.Frames(0.6);

                // Down then Enter picks the second pause entry; answering "0" declines the quit
                // prompt, so the pause menu stays.
                game.Answer("0");
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.Frames(1.5);
                Assert.IsType<PauseMenuScreen>(game.Top);

                // Answering "1" confirms, leaving the main menu as the only screen.
                game.Answer("1");
                game.Press(Keys.Enter);
                game.Frames(1.5);
                Assert.IsType<MainMenuScreen>(game.Top);
                Assert.Single(game.Screens.GetScreens());
                Assert.Contains("Are you sure you want to quit this game?", game.Output.ToString());
            });
        }
    }
}
