/*
 * A settings menu. The Music, Sound and Vibration toggles copy their value into Global.Settings
 * and save on each select, and Reset Scores asks for confirmation first. The bottom entry shows
 * the Scoreloop login or "Not Connected", and Scoreloop and network events keep that text current.
 * Selecting that entry either edits the profile or starts a connection, and both paths push a
 * ScoreloopLoadingScreen that waits for the result. The layout override moves the entries to fit
 * the background, and Draw puts an icon by each toggle, dimmed when the toggle is off.
 */
namespace GameStateManagement {
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Devices;
	
	using Scoreloop.CoreSocial.API.Model;
	using Prirobex;
	using Fly;
	
	public class OptionsMenuScreen : MenuScreen {
		BoolMenuEntry soundsEnabled, vibrationEnabled, musicEnabled;
		MenuEntry resetScores, scoreloopConfig;
		
		Sprite background, music, sound, vibration, scoreloop;
		
		public OptionsMenuScreen() : base("") {
			string username = null;
			// Read once here; later changes arrive through the handlers subscribed below.
			if(ScoreloopManager.User != null) username = ScoreloopManager.User.Login;
			else username = "Not Connected";
			
			soundsEnabled = new BoolMenuEntry("Sound");
			vibrationEnabled = new BoolMenuEntry("Vibration");
			musicEnabled = new BoolMenuEntry("Music");
			resetScores = new MenuEntry("Reset Scores");
			scoreloopConfig = new MenuEntry(username);
			
			musicEnabled.Selected += musicEnabled_Selected;
			musicEnabled.Value = Global.Settings.IsMusicEnabled;
			soundsEnabled.Selected += soundsEnabled_Selected;
			soundsEnabled.Value = Global.Settings.IsSoundEnabled;
			vibrationEnabled.Selected += vibrationEnabled_Selected;
			vibrationEnabled.Value = Global.Settings.IsVibrationEnabled;
			resetScores.Selected += resetScores_Selected;
			scoreloopConfig.Selected += scoreloopConfig_Selected;
			
			MenuEntries.Add(musicEnabled);
			MenuEntries.Add(soundsEnabled);
			MenuEntries.Add(vibrationEnabled);
			MenuEntries.Add(resetScores);
			MenuEntries.Add(scoreloopConfig);
			
			ScoreloopManager.UserUpdated += ScoreloopManager_UserUpdated;
			ScoreloopManager.Authenticated += ScoreloopManager_Authenticated;
			NetworkManager.Instance.NetworkOffline += NetworkOffline;
		}
		
		void NetworkOffline() {
			scoreloopConfig.Text = "Not Connected";
		}
		
		void ScoreloopManager_UserUpdated(User user) {
			if(user != null)
				scoreloopConfig.Text = user.Login;
		}
		
		void ScoreloopManager_Authenticated(Session session) {
			scoreloopConfig.Text = session.User.Login;
		}
		
		void scoreloopConfig_Selected(object sender, PlayerIndexEventArgs e) {
			if(ScoreloopManager.User != null) {
				User user = ScoreloopManager.User;
				string username = GuideHelper.ShowKeyboardInput("Change Scoreloop Username", "Enter your desired username", user.Login);
				// A cancelled prompt gives null and an unchanged name does nothing; otherwise the
				// email prompt starts from the current address.
				if(username != null && username != user.Login) {
					string email = GuideHelper.ShowKeyboardInput("Change Scoreloop Email", "Enter your email address", user.Email);
					ScoreloopManager.UpdateProfileLogin(username, email);
					
					// Waits up to 10000 ms for ScoreloopManager.AccountUpdated.
					ScreenManager.AddScreen(new ScoreloopLoadingScreen(ScoreloopLoadingScreen.Method.UpdatingAccount, 10000), ControllingPlayer);
				}
			} else {
				// With no user yet, this starts a connection and waits up to 15000 ms for
				// ScoreloopManager.User to be set.
				ScoreloopManager.Initialize();
				ScreenManager.AddScreen(new ScoreloopLoadingScreen(ScoreloopLoadingScreen.Method.Authenticating, 15000), ControllingPlayer);
			}
		}
		
		void musicEnabled_Selected(object sender, PlayerIndexEventArgs e) {
			Global.Settings.IsMusicEnabled = musicEnabled.Value;
			Global.Settings.Save();
		}
		
		void soundsEnabled_Selected(object sender, PlayerIndexEventArgs e) {
			Global.Settings.IsSoundEnabled = soundsEnabled.Value;
			Global.Settings.Save();
		}
		
		public override void Activate(bool instancePreserved) {
			if(!instancePreserved) {
				var content = ScreenManager.Game.Content;
				background = new Sprite(content.Load<Texture2D>("Interface/settingBg"));
				music = new Sprite(content.Load<Texture2D>("Interface/music_icon"));
				sound = new Sprite(content.Load<Texture2D>("Interface/sound"));
				vibration = new Sprite(content.Load<Texture2D>("Interface/vibration"));
				scoreloop = new Sprite(content.Load<Texture2D>("Interface/sl_icon_badge_ldpi"));
			}
		}
		
		void resetScores_Selected(object sender, PlayerIndexEventArgs e) {
			int? mResult = null;
			Guide.BeginShowMessageBox(
				"Reset Scores",
				"Are you sure you want to reset all scores?",
				new string[] { "no", "yes" },
				0,
				MessageBoxIcon.Alert,
				r => mResult = Guide.EndShowMessageBox(r),
				null);
			// Blocks this thread, polling every 100 ms until the callback stores the chosen
			// button.
			while(mResult == null)
				System.Threading.Thread.Sleep(100);
			 
			// Buttons are indexed in the order listed, so 1 is "yes". The scores are then deleted
			// and reloaded into Global.HighScoreData.
			if(mResult == 1) {
				ScoreManager.DeleteHighScores();
				Global.HighScoreData = ScoreManager.LoadHighScores();
			}
		}

		void vibrationEnabled_Selected(object sender, PlayerIndexEventArgs e) {
			Global.Settings.IsVibrationEnabled = vibrationEnabled.Value;
			
			if(Global.Settings.IsVibrationEnabled)
				VibrateController.Default.Start(TimeSpan.FromMilliseconds(500));
			
			Global.Settings.Save();
		}
		
		protected override void UpdateMenuEntryLocations() {
			base.UpdateMenuEntryLocations();
			
			// After the base layout, the three toggles move to 40 pixels left of centre and the
			// first four entries rise 40 pixels. The Scoreloop entry is pinned near the
			// bottom-left corner.
			var blockOffset = -40;
			var toggleX = Global.ScreenCenter.X - 40;
			
			soundsEnabled.Position = new Vector2(toggleX, soundsEnabled.Position.Y + blockOffset);
			musicEnabled.Position = new Vector2(toggleX, musicEnabled.Position.Y + blockOffset);
			vibrationEnabled.Position = new Vector2(toggleX, vibrationEnabled.Position.Y + blockOffset);
			resetScores.Position = new Vector2(resetScores.Position.X, resetScores.Position.Y + blockOffset);
			
			scoreloopConfig.Position = new Vector2(45, Global.ScreenSize.Y - 20);
		}
		
		public override void Draw(GameTime gameTime) {
			// 40 percent of the way from transparent to black; it dims the icons of disabled
			// toggles and fills the bottom bar.
			Color shade = Color.Lerp(Color.Transparent, Color.Black, .4f);
			// The bottom bar spans the entry's text, the icon and 25 pixels of padding.
			var width = scoreloopConfig.GetWidth(this) + scoreloop.Texture.Width + 25;
			
			SpriteBatch sb = ScreenManager.SpriteBatch;
			
			sb.Begin();
			sb.Draw(background.Texture, Vector2.Zero, Color.White);
			// Each icon sits 56 pixels left of and 20 pixels above its toggle's position.
			sb.Draw(music.Texture, musicEnabled.Position - new Vector2(56, 20), musicEnabled.Value ? Color.White : shade);
			sb.Draw(sound.Texture, soundsEnabled.Position - new Vector2(56, 20), soundsEnabled.Value ? Color.White : shade);
			sb.Draw(vibration.Texture, vibrationEnabled.Position - new Vector2(56, 20), vibrationEnabled.Value ? Color.White : shade);
			sb.Draw(ScreenManager.BlankTexture, (Rectangle)new RectangleF(new Vector2(0, Global.ScreenSize.Y - 40), new Vector2(width, 40)), shade);
			sb.Draw(scoreloop.Texture, new Vector2(5, Global.ScreenSize.Y - 25), Color.White);
			sb.End();
			
			// The base draws the entries afterwards, so they appear over the background and bar.
			base.Draw(gameTime);
		}
	}
}
