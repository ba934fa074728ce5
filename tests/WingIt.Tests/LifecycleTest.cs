/*
 * Drives the shared game fixture through deactivation, closing and tombstoning, and checks what
 * each screen brings back. It also covers the screen framework's focus and transition rules, the
 * message box, signing in when the network returns, and the crash report. ComeBack is the common
 * step: it empties the screen stack and raises Activated, so whatever shows up afterwards must
 * have been restored from storage. The class is in the "Game" collection, so xUnit runs it one
 * test at a time against a single fixture.
 */
using System.IO.IsolatedStorage;
using System.Reflection;
using Fly;
using GameStateManagement;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Prirobex;
using Xunit;

namespace WingIt.Tests
{
    /// <summary>
    /// Leaving and coming back, the screen framework's rules, signing in and the crash report.
    /// </summary>
    [Collection("Game")]
    public class LifecycleTest
    {
        /// <summary>
        /// This fixture is shared across the collection, so screens and Global data carry over
        /// between tests unless a test resets them.
        /// </summary>
        readonly GameFixture game;

        public LifecycleTest(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Drops every screen and raises Activated as after tombstoning.
        /// </summary>
        void ComeBack()
        {
            foreach (GameScreen screen in game.Screens.GetScreens())
                game.Screens.RemoveScreen(screen);
            // Zeroing the position makes the later asserts prove the position was reloaded, not
            // left over from before.
            WingItGame.PlayerPosition = Vector2.Zero;
            PhoneApplicationService.Current.RaiseActivated(false);
        }

        [Fact]
        public void AGameInProgressIsPausedSavedAndRestored()
        {
            game.Run(() =>
            {
                GameplayScreen round = new GameplayScreen();
                // Swaps the private random source through reflection before the screen opens, so
                // every obstacle is placed at the same fixed height.
                typeof(GameplayScreen).GetField("random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(round, new TreesOnly());
                game.Open(round);
                // 3.8 seconds of frames lets obstacles spawn before the snapshot is taken.
                game.Frames(3.8);
                // Body 2 is taken as the bird and bodies from index 3 on as obstacles, which
                // relies on the order the world creates them.
                Vector2 bird = WingItGame.World.BodyList[2].Position;
                float[] obstacles = WingItGame.World.BodyList.Skip(3).Select(b => b.Position.X).ToArray();
                Assert.NotEmpty(obstacles);

                // OnDeactivated is non-public, so it is invoked through reflection with a null
                // sender.
                typeof(WingItGame).GetMethod("OnDeactivated", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(game.Game, new object[] { null, EventArgs.Empty });
                Assert.IsType<PauseMenuScreen>(game.Top);

                ComeBack();
                // Restoring must rebuild both screens in their old order, with the pause menu
                // above gameplay.
                Assert.Equal(new[] { typeof(GameplayScreen), typeof(PauseMenuScreen) }, game.Screens.GetScreens().Select(s => s.GetType()));
                Assert.Equal(bird, WingItGame.PlayerPosition);
                Assert.Equal(bird, WingItGame.World.BodyList[2].Position);
                Assert.Equal(obstacles, WingItGame.World.BodyList.Skip(3).Select(b => b.Position.X));
                // Each rebuilt obstacle must carry two fixtures, just as the originals did.
                Assert.All(WingItGame.World.BodyList.Skip(3), b => Assert.Equal(2, b.FixtureList.Count));
            });
        }

        /// <summary>
        /// Places every obstacle low, where a tree stands.
        /// </summary>
        class TreesOnly : Random
        {
            public override double NextDouble()
            {
                // Returns 0.9 on every call, so each placement draw gets the same value.
                return 0.9;
            }
        }

        [Fact]
        public void TheGameOverScreenComesBackWithItsScore()
        {
            game.Run(() =>
            {
                Global.HighScoreData = ScoreManager.CreateHighScores();
                WingItGame.PlayerPosition = new Vector2(42.9f, 3);
                game.Open(new GameOverScreen());
                // Closing, not deactivation, is the event that must save the game-over screen
                // here.
                PhoneApplicationService.Current.RaiseClosing();

                ComeBack();
                Assert.IsType<GameOverScreen>(game.Top);
                Assert.Equal(42.9f, WingItGame.PlayerPosition.X);
                // X 42.9 is expected to enter the table as 42 in the first slot, and the zero in
                // the second slot shows it was added only once.
                Assert.Equal(new[] { 42, 0 }, Global.HighScoreData.Score.Take(2));
            });
        }

        [Fact]
        public void WithNothingSavedTheMainMenuOpens()
        {
            game.Run(() =>
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Without the saved screen file, activation has nothing to restore and must
                    // fall back to the main menu.
                    if (storage.FileExists("ScreenManager.dat"))
                        storage.DeleteFile("ScreenManager.dat");
                }
                ComeBack();
                Assert.IsType<MainMenuScreen>(game.Top);
            });
        }

        [Fact]
        public void APopupLeavesTheScreenBelowOnButWithoutFocus()
        {
            game.Run(() =>
            {
                game.Open(new MainMenuScreen());
                GameScreen menu = game.Top;
                // The loading screen opens as a popup, so the menu below keeps its Active state
                // but loses input focus.
                game.Screens.AddScreen(new ScoreloopLoadingScreen(ScoreloopLoadingScreen.Method.Submitting, 0), null);
                game.Frames(0.1);
                Assert.Equal(ScreenState.Active, menu.ScreenState);
                Assert.False(menu.IsActive);

                // Help is a full screen, so once its 0.6-second transition ends the menu below is
                // Hidden.
                game.Screens.AddScreen(new HelpScreen(), null);
                game.Frames(0.6);
                Assert.Equal(ScreenState.Hidden, menu.ScreenState);
            });
        }

        [Fact]
        public void TheMessageBoxAcceptsOnEnterAndNotOnUp()
        {
            // No game loop is needed here, because input is passed straight to HandleInput.
            MessageBoxScreen box = new MessageBoxScreen("Sure?");
            bool accepted = false;
            box.Accepted += (s, e) => accepted = true;
            InputState input = new InputState();

            // Slot 0 of the keyboard states is player one; Up must not count as accepting.
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Up);
            box.HandleInput(new GameTime(), input);
            Assert.False(accepted);

            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Enter);
            box.HandleInput(new GameTime(), input);
            Assert.True(accepted);
            // Accepting also starts the box's exit.
            Assert.True(box.IsExiting);
        }

        [Fact]
        public void TheLoadingScreenSwapsInTheNewScreensOnceTheOldAreGone()
        {
            game.Run(() =>
            {
                game.Open(new MainMenuScreen());
                HelpScreen help = new HelpScreen();
                LoadingScreen.Load(game.Screens, true, null, help);
                game.Frames(0.3);
                Assert.IsType<LoadingScreen>(game.Top);
                // While the loading screen sits on top, the old menu at index 0 is already
                // exiting.
                Assert.True(game.Screens.GetScreens()[0].IsExiting);

                game.Frames(0.5);
                // About 0.8 seconds in, the old screens and the loading screen are all gone and
                // help is the only screen.
                Assert.Equal(new GameScreen[] { help }, game.Screens.GetScreens());
            });
        }

        [Fact]
        public void TheNetworkComingUpSignsInAndResubmitsQueuedScores()
        {
            game.Run(() =>
            {
                // Going offline first clears the signed-in user, and a score queued while offline
                // waits in PendingScores.
                NetworkManager.Instance.OnNetworkChanged(false);
                Assert.Null(ScoreloopManager.User);
                ScoreloopManager.PendingScores.Add(77);

                NetworkManager.Instance.OnNetworkChanged(true);
                game.Frames(0.2);

                Assert.NotNull(ScoreloopManager.User);
                Assert.Empty(ScoreloopManager.PendingScores);
                // The queued 77 must be the latest score the client received.
                Assert.Equal(77, Scoreloop.CoreSocial.API.ScoreloopClient.Scores.Last().Result);
            });
        }

        [Fact]
        public void ACrashIsReportedOnceAtTheNextStart()
        {
            game.Run(() =>
            {
                // Raising an unhandled exception stores the crash for the next start.
                System.Windows.Application.Current.RaiseUnhandledException(new InvalidOperationException("wing clipped"));

                // The check runs twice; equal first and last indexes show the message was written
                // once, and Contains shows it was written at all.
                LittleWatson.CheckForPreviousException();
                LittleWatson.CheckForPreviousException();

                string output = game.Output.ToString();
                Assert.Equal(output.IndexOf("wing clipped"), output.LastIndexOf("wing clipped"));
                Assert.Contains("wing clipped", output);
            });
        }
    }
}
