using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Fly;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Prirobex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WingIt.Tests
{
    /// <summary>
    /// One game for the whole run, started as Program starts it, on a thread of its own: the
    /// graphics belong to the thread that made them. Frames run on a clock of their own.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        static readonly MethodInfo update = typeof(Game).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo draw = typeof(Game).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);

        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        public readonly StringWriter Output = new StringWriter();
        public WingItGame Game;
        public GameScreen StartScreen;
        public Vector2? StartAdPosition;
        TimeSpan time;

        public GameFixture()
        {
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }).Start();
            Run(() =>
            {
                Console.SetIn(new StringReader(""));
                Console.SetOut(Output);
                Game = Program.Start(new string[0]);
                for (int i = 0; i < 20; i++)
                    Game.RunOneFrame();
                StartScreen = Top;
                StartAdPosition = AdManager.AdsEnabled ? AdManager.AdPosition : null;
            });
        }

        public ScreenManager Screens
        {
            get { return Game.Components.OfType<ScreenManager>().Single(); }
        }

        public GameScreen Top
        {
            get { return Screens.GetScreens().Last(); }
        }

        /// <summary>
        /// Runs the action on the game's thread.
        /// </summary>
        public void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Throw(error);
        }

        /// <summary>
        /// Updates and draws the game for the given game time, 30 frames a second.
        /// </summary>
        public void Frames(double seconds)
        {
            TimeSpan step = Game.TargetElapsedTime;
            for (int i = 0; i < seconds * 30; i++)
            {
                time += step;
                GameTime gameTime = new GameTime(time, step);
                update.Invoke(Game, new object[] { gameTime });
                draw.Invoke(Game, new object[] { gameTime });
            }
        }

        /// <summary>
        /// Clears the screens and opens this one, settled.
        /// </summary>
        public void Open(GameScreen screen)
        {
            foreach (GameScreen old in Screens.GetScreens())
                Screens.RemoveScreen(old);
            Screens.AddScreen(screen, null);
            Frames(0.6);
        }

        /// <summary>
        /// Picks PLAY on the main menu and waits out the loading and the countdown.
        /// </summary>
        public void StartRound()
        {
            Open(new MainMenuScreen());
            Tap(110, 310);
            Frames(4.5);
        }

        /// <summary>
        /// Answers the next console dialogs with these lines.
        /// </summary>
        public void Answer(params string[] lines)
        {
            Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
        }

        /// <summary>
        /// The top screen sees a new press of the key.
        /// </summary>
        public void Press(Keys key)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(key);
            Top.HandleInput(new GameTime(time, Game.TargetElapsedTime), input);
        }

        /// <summary>
        /// The top screen sees a tap at (x, y).
        /// </summary>
        public void Tap(float x, float y)
        {
            InputState input = new InputState();
            input.Gestures.Add(new GestureSample(GestureType.Tap, time, new Vector2(x, y), Vector2.Zero, Vector2.Zero, Vector2.Zero));
            Top.HandleInput(new GameTime(time, TimeSpan.Zero), input);
        }

        /// <summary>
        /// Taps the top menu's entry.
        /// </summary>
        public void Select(int entry)
        {
            Vector2 position = ((MenuScreen)Top).MenuEntries[entry].Position;
            Tap(position.X + 5, position.Y);
        }

        public void Dispose()
        {
            Run(() => Game.Dispose());
            work.CompleteAdding();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
