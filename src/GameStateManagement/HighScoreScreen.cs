/*
 * Shows three high-score lists, local, today and global, chosen from a narrow column of buttons on
 * the right. Selecting one of the three menu entries recolours all three entries, stores a key in
 * selectedList and puts the matching panel in RootControl. That key also picks the watermark drawn
 * behind the scores, so it must match the dictionary keys filled in Activate. The entry colours
 * double as the tint of the button icons, so the selected icon is white and the others gray. The
 * ad is moved to the bottom right while the screen is open and restored in Unload.
 */
using System;
using System.Collections.Generic;
using Prirobex;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Scoreloop.CoreSocial.API;
using UserInterfaceSample.Controls;

namespace GameStateManagement
{
    public class HighScoreScreen : SingleControlScreen
    {

        MenuManager menuManager;

        Sprite background;

        /// <summary>
        /// Ad position in effect before this screen opened, restored by Unload.
        /// </summary>
        Vector2 oldPos;

        Rectangle chooserBackground, scoreBackground;

        MenuEntry localScoresEntry, globalScoresEntry, dailyScoresEntry;

        Dictionary<string, Texture2D> watermarks = new Dictionary<string, Texture2D>();
        Dictionary<string, Texture2D> buttons = new Dictionary<string, Texture2D>();

        private ScoreloopScorePanel dailyScores;
        private ScoreloopScorePanel globalScores;
        private HighScorePanel localScores;

        Color selectedColor = Color.White, unselectedColor = Color.Gray;

        string selectedList = "local";

        string twitterUrl = "http://twitter.com/intent/tweet?source=webclient&text=Just+scored+{0}+points+in+Wing+It+by%20@prirobex%20%23wp7";

        public HighScoreScreen()
        {
            menuManager = new MenuManager(this, "");

            menuManager.PositionsUpdated += new MenuManager.OnPositionsUpdated(menuManager_PositionsUpdated);

            localScoresEntry = new MenuEntry("Local");
            localScoresEntry.Color = unselectedColor;

            dailyScoresEntry = new MenuEntry("Today");
            dailyScoresEntry.Color = unselectedColor;

            globalScoresEntry = new MenuEntry("Global");
            globalScoresEntry.Color = unselectedColor;

            localScoresEntry.Selected += new EventHandler<PlayerIndexEventArgs>(localScoresEntry_Selected);
            dailyScoresEntry.Selected += new EventHandler<PlayerIndexEventArgs>(dailyScoresEntry_Selected);
            globalScoresEntry.Selected += new EventHandler<PlayerIndexEventArgs>(globalScoresEntry_Selected);

            menuManager.MenuEntries.Add(localScoresEntry);
            menuManager.MenuEntries.Add(dailyScoresEntry);
            menuManager.MenuEntries.Add(globalScoresEntry);

            AdManager.AdsEnabled = true;
            oldPos = AdManager.AdPosition;
            // Places a 480 by 70 area flush with the bottom-right corner. On an 800 by 480 screen
            // that is (320, 410).
            AdManager.AdPosition = new Vector2(Global.ScreenSize.X - 480, Global.ScreenSize.Y - 70);

            // The chooser column is 75 pixels wide at x 445 and 175 tall. The score area fills the
            // 445 pixels to its left over the full height.
            chooserBackground = new Rectangle(445, 0, 75, 175);
            scoreBackground = new Rectangle(0, 0, 445, (int)Global.ScreenSize.Y);

        }

        void globalScoresEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            localScoresEntry.Color = unselectedColor;
            dailyScoresEntry.Color = unselectedColor;
            globalScoresEntry.Color = selectedColor;

            selectedList = "global";

            RootControl = globalScores;
            // The leaderboard panels are refreshed each time they are chosen, while the local
            // panel is shown as it is.
            globalScores.ForceUpdate();
        }

        void dailyScoresEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            localScoresEntry.Color = unselectedColor;
            dailyScoresEntry.Color = selectedColor;
            globalScoresEntry.Color = unselectedColor;

            // Must equal a key in watermarks and buttons, or the dictionary lookup in Draw throws
            // KeyNotFoundException.
            selectedList = "today";

            RootControl = dailyScores;
            dailyScores.ForceUpdate();
        }

        void localScoresEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            localScoresEntry.Color = selectedColor;
            dailyScoresEntry.Color = unselectedColor;
            globalScoresEntry.Color = unselectedColor;

            selectedList = "local";

            RootControl = localScores;
        }

        void menuManager_PositionsUpdated()
        {
            // Stacks the entries 60 pixels apart from y 25 at x 450, giving 25, 85 and 145 inside
            // the 175-pixel column.
            float xPos = chooserBackground.X + 5;

            localScoresEntry.Position = new Vector2(xPos, chooserBackground.Y + 25);
            dailyScoresEntry.Position = new Vector2(xPos, localScoresEntry.Position.Y + 60);
            globalScoresEntry.Position = new Vector2(xPos, dailyScoresEntry.Position.Y + 60);
        }

        public override void Activate(bool instancePreserved)
        {
            EnabledGestures = GestureType.Tap | GestureType.VerticalDrag | GestureType.Flick | GestureType.DragComplete;
            // Panels, textures and dictionary entries are built only on a fresh activation. When
            // the instance is preserved, the existing objects are kept.
            if (!instancePreserved)
            {
                if (content == null)
                {
                    content = new ContentManager(ScreenManager.Game.Services, "Content");
                }

                Vector2 listPosition = new Vector2(70, 20);

                // All three panels share one position, since only one of them is set as
                // RootControl at a time.
                localScores = new HighScorePanel(content) { Position = listPosition };
                dailyScores = new ScoreloopScorePanel(content, ScoreloopManager.LeaderboardTimeScopes.Today) { Position = listPosition };
                globalScores = new ScoreloopScorePanel(content, ScoreloopManager.LeaderboardTimeScopes.Global) { Position = listPosition };

                RootControl = localScores;
                // Matches the initial RootControl and the default selectedList of "local".
                localScoresEntry.Color = selectedColor;

                background = new Sprite(content.Load<Texture2D>("Interface/highscore_list"));

                watermarks["local"] = content.Load<Texture2D>("Interface/local_cloud");
                buttons["local"] = content.Load<Texture2D>("Interface/local");

                watermarks["today"] = content.Load<Texture2D>("Interface/today_cloud");
                buttons["today"] = content.Load<Texture2D>("Interface/today");

                watermarks["global"] = content.Load<Texture2D>("Interface/global_cloud");
                buttons["global"] = content.Load<Texture2D>("Interface/global");

            }
        }

        public override void Unload()
        {
            AdManager.AdPosition = oldPos;
            base.Unload();
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // Both HandlePCInput and touch input reach the menu before the base screen handles the
            // rest.
            menuManager.HandlePCInput(input);
            menuManager.HandleTouchInput(input);

            base.HandleInput(gameTime, input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            menuManager.Update(gameTime);
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // Transparent blended 30% toward black gives a translucent dark shade, used for the
            // overlays and divider lines.
            Color clr = Color.Lerp(Color.Transparent, Color.Black, 0.3f);

            SpriteBatch sBatch = ScreenManager.SpriteBatch;
            sBatch.Begin();

            sBatch.Draw(background.Texture, Vector2.Zero, Color.White);
            sBatch.Draw(ScreenManager.BlankTexture, chooserBackground, clr);

            float buttonSpace = 48;
            float buttonX = chooserBackground.X + 10;

            sBatch.Draw(ScreenManager.BlankTexture, new RectangleF(scoreBackground.X + scoreBackground.Width - 3, 0, 3, Global.ScreenSize.Y), clr);
            sBatch.Draw(ScreenManager.BlankTexture, new RectangleF(chooserBackground.X + chooserBackground.Width - 3, 0, 3, chooserBackground.Height), clr);

            // Splits the 175-pixel column into three rows of about 58.33 pixels. The separators
            // sit 3 pixels above each row's end, at about 55.33, 113.67 and 172.
            float rowHeight = chooserBackground.Height / 3f;
            
            sBatch.Draw(ScreenManager.BlankTexture, new RectangleF(chooserBackground.X, rowHeight - 3, chooserBackground.Width, 3), clr);
            sBatch.Draw(ScreenManager.BlankTexture, new RectangleF(chooserBackground.X, (rowHeight * 2) - 3, chooserBackground.Width, 3), clr);
            sBatch.Draw(ScreenManager.BlankTexture, new RectangleF(chooserBackground.X, (rowHeight * 3) - 3, chooserBackground.Width, 3), clr);

            // 48-pixel icons at x 455, each 10 pixels below the one before, so their tops are at
            // 0, 58 and 116.
            RectangleF localPos = new RectangleF(buttonX, 0, buttonSpace, buttonSpace);
            
            RectangleF dailyPos = new RectangleF(buttonX, buttonSpace + 10, buttonSpace, buttonSpace);

            RectangleF globalPos = new RectangleF(buttonX, (buttonSpace + 10) * 2, buttonSpace, buttonSpace);


            sBatch.Draw(buttons["local"], localPos, localScoresEntry.Color);
            sBatch.Draw(buttons["today"], dailyPos, dailyScoresEntry.Color);
            
            sBatch.Draw(buttons["global"], globalPos, globalScoresEntry.Color);

            // Centres the chosen watermark in the score area. A 200 by 100 texture in the 445 by
            // 480 area lands at (122, 190) after integer division.
            sBatch.Draw(watermarks[selectedList], new Vector2((scoreBackground.Width / 2) - (watermarks[selectedList].Width / 2), (scoreBackground.Height / 2) - (watermarks[selectedList].Height / 2)), Color.White);

            // Drawn after the watermark so the translucent shade dims it.
            sBatch.Draw(ScreenManager.BlankTexture, scoreBackground, clr);
            
            sBatch.End();

            menuManager.UpdateMenuEntryLocations();

            base.Draw(gameTime);
        }

    }
}
