/*
 * Hosts the game: it sets up screens, high scores, settings, network and leaderboard hooks, ads
 * and phone lifecycle events, then runs each frame's update and draw. The static World and
 * PlayerPosition are shared with game objects, which use them to create bodies and to tell when
 * they have fallen behind. Scores that could not be sent are kept in
 * ScoreloopManager.PendingScores. They are written to isolated storage on deactivation or closing,
 * read back on launch and activation, and sent again after each authentication, and each confirmed
 * submission removes its entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Linq;

using Microsoft.Xna.Framework;
using GameStateManagement;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics.Dynamics;
using System.IO;
using Microsoft.Phone.Shell;

using Prirobex;
using Microsoft.Xna.Framework.GamerServices;

namespace Fly
{
    public class WingItGame : PrirobexGame
    {
        #region Constants

        /// <summary>
        /// Scale between physics meters and screen pixels: 64 pixels make one meter.
        /// </summary>
        public const float PixelsPerMeter = 64;
        public const float Gravity = 8;
        public const float Impulse = -9;

        #endregion

        #region Fields

        public static World World;
        public static Vector2 PlayerPosition;

        #endregion

        protected override void InitGameInformation()
        {
            GameInformation.IsFreeVersion = true;
            GameInformation.AdDuplexID = "YOUR_ADDUPLEX_APP_ID";
            GameInformation.GameName = "Wing It";
            GameInformation.PubcenterID = "YOUR_PUBCENTER_APP_ID";
            GameInformation.ScoreloopCurrency = "ZYA";
            GameInformation.ScoreloopID = "YOUR_SCORELOOP_GAME_ID";
            GameInformation.ScoreloopSecret = "YOUR_SCORELOOP_GAME_SECRET";
            GameInformation.Version = new Version(1, 5);
        }

        public WingItGame() : base()
        {
            // Without a debugger, exceptions are reported through LittleWatson, except
            // ObjectDisposedExceptions for the Dispatcher, which are skipped. With a debugger
            // attached, the exception is rethrown so it breaks there. The empty catch keeps a
            // failure during reporting from raising a second unhandled exception.
            System.Windows.Application.Current.UnhandledException += delegate(object s, System.Windows.ApplicationUnhandledExceptionEventArgs e)
            {
                if (!Debugger.IsAttached)
                {
                    try
                    {
                        if (e.ExceptionObject is ObjectDisposedException && ((ObjectDisposedException)e.ExceptionObject).ObjectName == "Dispatcher")
                            return;
                        LittleWatson.ReportException(e.ExceptionObject, this.GetType().Assembly.FullName);
                    }
                    catch { }
                }
                else
                {
                    throw e.ExceptionObject;
                }
            };

            LittleWatson.CheckForPreviousException();

            InitializeLandscapeGraphics();

            // 333,333 ticks is about 33.33 ms, so 1 / 0.0333333 rounds to 30 frames per second.
            TargetElapsedTime = TimeSpan.FromTicks(333333);
            Global.FramesPerSecond = (float)Math.Round(1d / TargetElapsedTime.TotalSeconds);

            // The first run creates a fresh high-score table, and later runs load the saved one.
            if (!ScoreManager.IsFileCreated)
                Global.HighScoreData = ScoreManager.CreateHighScores();
            else
                Global.HighScoreData = ScoreManager.LoadHighScores();

            Global.Settings.Load();

            screenFactory = new ScreenFactory();
            Services.AddService(typeof(IScreenFactory), screenFactory);

            screenManager = new ScreenManager(this);

            Components.Add(screenManager);

            // Handlers are attached before Initialize, so they are in place for any status event
            // it raises.
            NetworkManager.Instance.NetworkOnline += new NetworkManager.NetworkStatusChangedHandler(NetworkOnline);
            NetworkManager.Instance.NetworkOffline += new NetworkManager.NetworkStatusChangedHandler(NetworkOffline);
            NetworkManager.Instance.Initialize();

            ScoreloopManager.Authenticated += new ScoreloopManager.OnAuthenticatedHandler(ScoreloopManager_Authenticated);

            // Activated event not called on first run for some reason...

            PhoneApplicationService.Current.Launching += new EventHandler<LaunchingEventArgs>(GameLaunching);
            PhoneApplicationService.Current.Activated += new EventHandler<ActivatedEventArgs>(GameActivated);
            PhoneApplicationService.Current.Deactivated += new EventHandler<DeactivatedEventArgs>(GameDeactivated);
            PhoneApplicationService.Current.Closing += new EventHandler<ClosingEventArgs>(GameClosing);
        }

        protected override void Initialize()
        {
            Viewport viewport = Global.Graphics.GraphicsDevice.Viewport;
            Global.ScreenCenter = new Vector2((float)viewport.Width / 2, (float)viewport.Height / 2);

            // PresentInterval.One waits for one vertical retrace per present, so frames are not
            // shown faster than the display refreshes.
            graphics.GraphicsDevice.PresentationParameters.PresentationInterval = PresentInterval.One;

            AudioManager.Initialize(this);
            AdManager.Initialize(this);

            base.Initialize();
        }

        protected override void AddInitialScreens()
        {
            screenManager.AddScreen(new MainMenuScreen(), null);
        }

        protected override void LoadContent()
        {
            Global.SpriteBatch = new SpriteBatch(GraphicsDevice);
            Services.AddService<SpriteBatch>(Global.SpriteBatch);

            AdManager.LoadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            Global.TotalMS = gameTime.TotalGameTime.TotalMilliseconds;

            // Leaderboard processing runs only while the network is up. NetworkOffline also clears
            // the signed-in user.
            if (NetworkManager.Instance.IsNetworkAvailable)
            {
                ScoreloopManager.Update();
            }

            AdManager.Update(gameTime);

            base.Update(gameTime);
        }


        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.CornflowerBlue);

            // Screens are drawn first and ads after them, so ads appear over the game.
            base.Draw(gameTime);

            AdManager.Draw(Global.SpriteBatch, gameTime);
        }


        void NetworkOnline()
        {
            ScoreloopManager.Initialize();
        }

        void ScoreloopManager_Authenticated(Scoreloop.CoreSocial.API.Model.Session session)
        {
            // The pending list is copied to an array first because the success handler can remove
            // entries from it, and a List changed during foreach throws.
            int[] scores = ScoreloopManager.PendingScores.ToArray();
            // Removing the handler before adding it keeps a single subscription even when
            // authentication happens more than once.
            ScoreloopManager.ScoreSubmittedSuccessfully -= ScoreloopManager_ScoreSubmittedSuccessfully;
            ScoreloopManager.ScoreSubmittedSuccessfully += new ScoreloopManager.OnScoreSubmittedSuccessfullyHandler(ScoreloopManager_ScoreSubmittedSuccessfully);
            foreach (int s in scores)
            {
                ScoreloopManager.SubmitScore(s, 0, true);
            }

        }

        void ScoreloopManager_ScoreSubmittedSuccessfully(int level, double score, bool isPendingScore)
        {
            // The score arrives as a double and is cast back to int to match the stored entry.
            // List.Remove drops only the first equal value, so two pending copies of one score
            // need two confirmations.
            if (ScoreloopManager.PendingScores.Contains((int)score))
            {
                ScoreloopManager.PendingScores.Remove((int)score);
            }
        }

        void NetworkOffline()
        {
            ScoreloopManager.User = null;
        }

        bool ShouldShowPause
        {
            // True when a gameplay screen is on the stack and no pause menu is there yet, so
            // repeated lifecycle events do not stack several pause menus.
            get { return screenManager.GetScreens().OfType<GameplayScreen>().Count() > 0 && !(screenManager.GetScreens().OfType<PauseMenuScreen>().Count() > 0); }
        }

        void GameLaunching(object sender, LaunchingEventArgs e)
        {
            AddInitialScreens();
            LoadPendingScores();
        }

        void GameActivated(object sender, ActivatedEventArgs e)
        {

            // When Activate returns false, the main menu is added as on a fresh launch, so the
            // game does not start with no screen.
            if (!screenManager.Activate(e.IsApplicationInstancePreserved))
            {
                AddInitialScreens();
            }

            LoadPendingScores();

        }

        /// <summary>
        /// The override and the Deactivated and Closing handlers all do the same two steps: push
        /// the pause menu if needed, then save state.
        /// </summary>
        protected override void OnDeactivated(object sender, EventArgs args)
        {
            if (ShouldShowPause)
                screenManager.AddScreen(new PauseMenuScreen(), null);

            SaveState();
        }

        void GameDeactivated(object sender, DeactivatedEventArgs e)
        {
            if (ShouldShowPause)
                screenManager.AddScreen(new PauseMenuScreen(), null);

            SaveState();
        }

        void GameClosing(object sender, ClosingEventArgs e)
        {
            if (ShouldShowPause)
                screenManager.AddScreen(new PauseMenuScreen(), null);

            SaveState();
        }

        void SaveState()
        {
            // Settings are saved first, then the screen manager is deactivated, then pending
            // scores are written.
            Global.Settings.Save();

            screenManager.Deactivate();

            // Storage errors are swallowed. A failed save leaves the file missing or partly
            // written and does not interrupt the departure.
            try
            {
                using (IsolatedStorageFile container = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string filePath = "PendingScores.dat";
                    if (container.FileExists(filePath))
                    {
                        container.DeleteFile(filePath);
                    }

                    using (IsolatedStorageFileStream stream = container.CreateFile(filePath))
                    {
                        using (BinaryWriter writer = new BinaryWriter(stream))
                        {
                            // File layout: a 32-bit count followed by that many 32-bit scores.
                            // Pending scores 120 and 45 give 12 bytes holding 2, 120 and 45.
                            writer.Write(ScoreloopManager.PendingScores.Count);
                            foreach (int score in ScoreloopManager.PendingScores)
                            {
                                writer.Write(score);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        void LoadPendingScores()
        {
            try
            {
                using (IsolatedStorageFile container = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string filePath = "PendingScores.dat";
                    if (container.FileExists(filePath))
                    {
                        using (IsolatedStorageFileStream stream = container.OpenFile(filePath, FileMode.Open))
                        {
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                // The list is replaced before the loop, so a read that fails
                                // partway keeps only the scores read so far. When there is no
                                // file, the existing list stays.
                                int len = reader.ReadInt32();
                                ScoreloopManager.PendingScores = new List<int>();
                                for (int i = 0; i < len; i++)
                                {
                                    ScoreloopManager.PendingScores.Add(reader.ReadInt32());
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
