/*
 * Shows the end-of-run screen. It records the run's score in the local high score table, shows it
 * next to the table's top entry, and lets the player retry, return to the main menu, rename the
 * entry or submit the score online. The constructor stores the score and, when the network is up,
 * submits it without any UI. SubmitScore picks a path: with a ScoreloopManager user it submits;
 * when no user is present and the player asked to submit, it authenticates first and
 * ScoreloopManager_Authenticated calls SubmitScore(true) again; offline, the score goes to
 * ScoreloopManager.PendingScores. The result handlers close the loading screen and detach
 * themselves.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using System.Windows;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Prirobex;
using Microsoft.Phone.Tasks;

namespace Fly
{
    public class GameOverScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// The whole-number part of the player's X position when the run ended. For example, 123.7
        /// becomes 123, which Draw shows as "123m".
        /// </summary>
        int score;
        /// <summary>
        /// Static, so every instance shares it, but each constructor overwrites it with the stored
        /// default name.
        /// </summary>
        static string name = "Player";
        MenuEntry nameMenuEntry;
        MenuEntry retryMenuEntry;
        MenuEntry returnMenuEntry;
        MenuEntry submitEntry;
        Sprite background;
        /// <summary>
        /// Table slot returned by AddScore. Renaming rewrites that slot's name only when the value
        /// is above -1.
        /// </summary>
        int scoreIndex = -1;
        /// <summary>
        /// Set only on a user-initiated submission with a signed-in user; both result handlers call
        /// End on it.
        /// </summary>
        ScoreloopLoadingScreen slLoading;

        #endregion

        #region Initialization
        public GameOverScreen() : base("Game Over")
        {
            name = Global.HighScoreData.DefaultName;
            retryMenuEntry = new MenuEntry("Play Again");
            nameMenuEntry = new MenuEntry("Name: " + name + " (tap to change)");
            returnMenuEntry = new MenuEntry("Main Menu");
            submitEntry = new MenuEntry("Submit");
            submitEntry.ExtraPadding = new Vector4(20, 95, 25, 0);
            retryMenuEntry.Selected += retryMenuEntry_Selected;
            nameMenuEntry.Selected += nameMenuEntry_Selected;
            returnMenuEntry.Selected += returnMenuEntry_Selected;
            submitEntry.Selected += submitEntry_Selected;
            MenuEntries.Add(retryMenuEntry);
            MenuEntries.Add(returnMenuEntry);
            MenuEntries.Add(submitEntry);
            MenuEntries.Add(nameMenuEntry);
            // Read before AddScore, so the table entry and the submitted value are the same
            // number.
            score = (int)WingItGame.PlayerPosition.X;
            // The score is stored under the current default name. A later rename patches this
            // entry through scoreIndex.
            scoreIndex = Global.HighScoreData.AddScore(name, score);
            // The automatic attempt passes false, so it opens no loading screen and attaches no
            // handlers. With no signed-in user it does nothing.
            if (NetworkManager.Instance.IsNetworkAvailable)           
                SubmitScore(false);
            // MainMenuScreen and PauseMenuScreen turn ads back on.
            AdManager.AdsEnabled = false;
        }

        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
            {
                // The content manager is created only once and reused after that.
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                background = new Sprite(content.Load<Texture2D>("Interface/gameover"));
            }
            base.Activate(instancePreserved);
        }

        #endregion

        void submitEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Ignores the tap while a loading screen for authenticating or submitting is still
            // open, so a second screen is not stacked on the first.
            if (ScreenManager.GetScreens().OfType<ScoreloopLoadingScreen>().Count() > 0)            
                return;
            
            SubmitScore(true);            
        }

        private void SubmitScore(bool userInitiated)
        {
                  
            // Three paths follow. With a user, the score is submitted. Without a user, an
            // automatic attempt gives up, and a tapped attempt either authenticates or, when
            // offline, queues the score.
            if (ScoreloopManager.User != null)
            {
                if (userInitiated)
                {
                    
                    // Kept in a field so the result handlers can end this loading screen.
                    slLoading = new ScoreloopLoadingScreen(ScoreloopLoadingScreen.Method.Submitting, 10000);
                    // The handlers are attached before SubmitScore is called, so a result raised
                    // during the call still reaches them, and once after an unanswered attempt.
                    ScoreloopManager.ScoreSubmittedSuccessfully -= ScoreloopManager_ScoreSubmittedSuccessfully;
                    ScoreloopManager.ScoreSubmissionFailed -= ScoreloopManager_ScoreSubmissionFailed;
                    ScoreloopManager.ScoreSubmittedSuccessfully += new ScoreloopManager.OnScoreSubmittedSuccessfullyHandler(ScoreloopManager_ScoreSubmittedSuccessfully);
                    ScoreloopManager.ScoreSubmissionFailed += new ScoreloopManager.OnScoreSubmissionFailed(ScoreloopManager_ScoreSubmissionFailed);
                    ScreenManager.AddScreen(slLoading, ControllingPlayer);

                }
                // Runs for both automatic and tapped attempts. Only the tapped path above attaches
                // result handlers and a loading screen.
                ScoreloopManager.SubmitScore(score, 0, false);
            }
            else if (!userInitiated)
                return;
            
            else if (NetworkManager.Instance.IsNetworkAvailable)
            {
                
                // Subscribed before Initialize so the authentication result is not missed, and
                // only once however many attempts went unanswered.
                ScoreloopManager.Authenticated -= ScoreloopManager_Authenticated;
                ScoreloopManager.Authenticated +=  new ScoreloopManager.OnAuthenticatedHandler(ScoreloopManager_Authenticated);
                // Starts authentication. The Authenticated handler subscribed just above continues
                // the submission.
                ScoreloopManager.Initialize();
                ScreenManager.AddScreen(new ScoreloopLoadingScreen(ScoreloopLoadingScreen.Method.Authenticating, 15000), ControllingPlayer);
            }
            else
            {            
                // Offline path. The score is queued at most once, so two runs with the same score
                // share one queue entry.
                GuideHelper.ShowOKAlertMessageBox("Score Submission Failed", "Your score of " + score + " could not be submitted. We will attempt to submit the score when connection is available.");             
                if (!ScoreloopManager.PendingScores.Contains(score))
                    ScoreloopManager.PendingScores.Add(score);
            }
           
        }

        void ScoreloopManager_ScoreSubmittedSuccessfully(int level, double score, bool isPendingScore)
        {
            // Closes the submitting screen before any message box is shown.
            slLoading.End();
            // A score that was sent from the pending queue gives no message.
            if (!isPendingScore)            
                GuideHelper.ShowOKAlertMessageBox("Score Submitted","Your score of " + score + " has been successfully submitted."); 
            
            // Removes both result handlers after handling one result.
            ScoreloopManager.ScoreSubmittedSuccessfully -= ScoreloopManager_ScoreSubmittedSuccessfully;
            ScoreloopManager.ScoreSubmissionFailed -= ScoreloopManager_ScoreSubmissionFailed;
        }

        private void ScoreloopManager_ScoreSubmissionFailed(int level, double score)
        {
            slLoading.End(false, "Your score of " + score + " could not be submitted. We will attempt to submit the score when connection is available.");           
            // The double from the callback is cast back to int, so it matches the int values
            // already in the queue.
            if (!ScoreloopManager.PendingScores.Contains((int)score))
                ScoreloopManager.PendingScores.Add((int)score);
            ScoreloopManager.ScoreSubmissionFailed-=ScoreloopManager_ScoreSubmissionFailed;
            ScoreloopManager.ScoreSubmittedSuccessfully -= ScoreloopManager_ScoreSubmittedSuccessfully;
        }

        /// <summary>
        /// Retries as user-initiated, so the second pass gets a loading screen and result handlers
        /// now that a user exists.
        /// </summary>
        void ScoreloopManager_Authenticated(Scoreloop.CoreSocial.API.Model.Session session)
        {
            SubmitScore(true);
            ScoreloopManager.Authenticated -= ScoreloopManager_Authenticated;        }
        #region UI

        /// <summary>
        /// This lays out the positions of the menu entries
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            base.UpdateMenuEntryLocations();

            int screenWidth = ScreenManager.GraphicsDevice.Viewport.Width;
            int screenHeight = ScreenManager.GraphicsDevice.Viewport.Height;

            // The retry entry's height sets the Y of both the retry and return entries, so they
            // share one baseline. With a 720-high viewport and a 40-high entry, both sit at Y 670.
            var retryMenuEntryHeight = (int)retryMenuEntry.GetHeight(this);
           
            retryMenuEntry.Position = new Vector2(80, screenHeight-retryMenuEntryHeight-10);
            // Right-aligned with a 90-pixel margin. With an 800-wide viewport and a 150-wide
            // entry, X is 560.
            returnMenuEntry.Position = new Vector2(screenWidth-(returnMenuEntry.GetWidth(this)+90), screenHeight -retryMenuEntryHeight-10);
            // Centred on the screen's X. With a centre of 400 and a 100-wide entry, X is 350.
            submitEntry.Position = new Vector2(Global.ScreenCenter.X - (submitEntry.GetWidth(this)/2), screenHeight-15);
            // Moves the name entry up from wherever the base layout left it.
            nameMenuEntry.Position -= new Vector2(0, 35);
            retryMenuEntry.Color = Color.Black;
            returnMenuEntry.Color = Color.Black;
            submitEntry.Color = Color.Black;
        }



        /// <summary>
        /// Draws the title. Doesnt need to do anything since the sprite already has everything.
        /// </summary>
        public override void DrawTitle(SpriteBatch spriteBatch, Vector2 position, SpriteFont font, GraphicsDevice graphics, Color color)
        {
       
        }
        #endregion

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            float gap = 10;

          
            Vector2 viewportCenter = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);
            string scoreText = "Your Score: " + score + "m";
            // Index 0 of the table is shown as the top score.
            string highScoreText = "Top Score: " + Global.HighScoreData.Score[0] + "m";
            Vector2 scoreSize = font.MeasureString(scoreText);
            Vector2 highScoreSize = font.MeasureString(highScoreText);

            // Centres the score horizontally with its bottom edge gap pixels above the viewport
            // centre, and stacks the top score above it. With an 800x480 viewport and a 200x30
            // score text, X is 300 and Y is 240 - 30 - 10 = 200. A 220x30 top score text then sits
            // at X 290 and Y 160.
            Vector2 scorePosition = new Vector2(viewportCenter.X - scoreSize.X / 2, viewportCenter.Y - scoreSize.Y - gap);
            Vector2 highScorePosition = new Vector2(viewportCenter.X - highScoreSize.X / 2, scorePosition.Y - highScoreSize.Y - gap);
            spriteBatch.Begin();
            // The background is drawn first so the text lies on top of it.
            spriteBatch.Draw(background.Texture, Vector2.Zero, Color.White);

            spriteBatch.DrawString(ScreenManager.Font, highScoreText,
                highScorePosition, Color.White, 0, Vector2.Zero, 1.2f, SpriteEffects.None, 0);

            spriteBatch.DrawString(ScreenManager.Font, scoreText,
               scorePosition, Color.White, 0, Vector2.Zero, 1.2f, SpriteEffects.None, 0);
            spriteBatch.End();

     

            // The base class draws the menu entries last, on top of the background.
            base.Draw(gameTime);
        }
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The back button reaches the main menu through a loading screen. The Main Menu entry
            // swaps screens directly instead.
            LoadingScreen.Load(ScreenManager, false, ControllingPlayer,
                                                   new MainMenuScreen());

        }

        /// <summary>
        /// Pressing A shares the score as a status update.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="input"></param>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            base.HandleInput(gameTime, input);
             
            PlayerIndex playerIndex;
            // The A key opens the phone's status-sharing task with the score.
            if (input.IsNewKeyPress(Keys.A, ControllingPlayer, out playerIndex))           
                new ShareStatusTask() { Status = "I just scored " + score + " points on Wing It by @prirobex #wp7" }.Show();

        }

        #region Event Handlers

        /// <summary>
        /// Allows the user to set his high score display name
        /// </summary>
        void nameMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // "-1" marks that no answer has come yet. The callback replaces it with the typed
            // text, or with null when the keyboard is cancelled.
            var newName = "-1";
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "High Score", "Enter your name", name, r => { newName = Guide.EndShowKeyboardInput(r); }, null);
                 
            // Blocks this thread, checking every 100 ms, until the keyboard callback has run.
            while(newName=="-1")
                Thread.Sleep(100);          
                               
            // A null answer keeps the old name, but the code below still runs.
            if (newName != null)
            {
                name = newName;
                // Saving this as the default name makes the next game over screen start with it.
                Global.HighScoreData.DefaultName = name;

            }
            nameMenuEntry.Text = "Name: " + name + " (tap to change)";

            if (scoreIndex > -1)
                Global.HighScoreData.PlayerName[scoreIndex] = name;
            
            // Saves the table even when the name did not change.
            ScoreManager.SaveHighScores(Global.HighScoreData);

        }

        /// <summary>
        /// Goes back to the start screen
        /// </summary>
        void returnMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
        }

        void retryMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Removes this screen first, then loads a new GameplayScreen through the loading
            // screen.
            ScreenManager.RemoveScreen(this);
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen());
        }

        #endregion




        #region Serialize

        /// <summary>
        /// Writes the player's X and Y as floats, then the int score. Deserialize must read them
        /// back in this same order.
        /// </summary>
        public override void Serialize(Stream stream)
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // Write the player info
                writer.Write(WingItGame.PlayerPosition.X);
                writer.Write(WingItGame.PlayerPosition.Y);
                writer.Write(score);
            }
            base.Serialize(stream);
        }

        public override void Deserialize(Stream stream)
        {
            // Reads X, Y, then score, matching the order Serialize writes them.
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Read the player info
                WingItGame.PlayerPosition = new Vector2(reader.ReadSingle(), reader.ReadSingle());
                score = reader.ReadInt32();
            }
            base.Deserialize(stream);
        }

        #endregion
    }
}
