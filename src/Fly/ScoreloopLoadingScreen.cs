/*
 * Shows a modal waiting popup for one Scoreloop request and closes it on success, failure or
 * timeout. Each Update sets the label and failure texts for CurrentMethod, polls ScoreloopManager
 * for completion and advances a game-time clock. End only records the outcome; the next Update
 * then exits the screen, first showing an alert if the outcome was a failure. Draw dims the screen
 * and spins the icon above the label.
 */
namespace Fly {
	using GameStateManagement;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.GamerServices;
	using Prirobex;
	
	public class ScoreloopLoadingScreen : GameScreen {
		public enum Method {
			Authenticating = 0,
			UpdatingAccount = 1,
			Submitting = 2,
		}
		
		/// <summary>
		/// Milliseconds of game time before the request counts as failed; zero or less disables the
		/// limit.
		/// </summary>
		private float Timeout = 10000;
		
		private bool isEnd = false;
		private bool isSuccess = false;
		
		private string loadingText = "";
		private string specialMessage = "";
		
		private float rotation = 0;
		private float duration = 0;
		
		private Sprite scoreloopIcon;
		private Texture2D blank;
		
		public Method CurrentMethod;
		
		public ScoreloopLoadingScreen(Method method, float timeout) {
			// A popup, so the screen beneath keeps drawing; it is also kept out of screen
			// serialization.
			IsPopup = true;
			IsSerializable = false;
			
			CurrentMethod = method;
			Timeout = timeout;
		}
		
		public override void Activate(bool instancePreserved) {
			if(!instancePreserved) {
				scoreloopIcon = new Sprite(ScreenManager.Game.Content.Load<Texture2D>("Interface/sl_icon_badge_mdpi"));
			}
			blank = ScreenManager.BlankTexture;
		}
		
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
			string title = "", errorMessage = "";
			
			switch(CurrentMethod) {
				case Method.Authenticating:
					title = "Scoreloop Connection Failed";
					errorMessage = "Connection to Scoreloop failed, you may try again in the Settings page.";
					loadingText = "Connecting to Scoreloop...";
					if(ScoreloopManager.User != null)
						End();
					break;
				case Method.UpdatingAccount:
					title = "Account Update Failed";
					errorMessage = "We could not update your account info because the request timed out.";
					loadingText = "Updating account...";
					if(ScoreloopManager.AccountUpdated)
						End();
					break;
				// Submitting has no completion check here; it ends only through a public End call
				// or the timeout.
				case Method.Submitting:
					title = "Score Submission Failed";
					errorMessage = "Your score could not be submitted because the request timed out.";
					loadingText = "Submitting score...";
					break;
			}
			
			// duration counts milliseconds, while rotation advances pi radians, half a turn, per
			// second.
			duration += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
			rotation += (float)gameTime.ElapsedGameTime.TotalSeconds * MathHelper.Pi;
			
			// This runs after the completion checks, so a frame where both hold ends as a failure.
			// With a timeout of 10000, the first frame past 10 s of game time ends it.
			if(Timeout > 0 && duration > Timeout)
				End(false, "");
			
			if(isEnd) {
				if(!isSuccess) {
					// An empty specialMessage falls back to the per-method text set above.
					GuideHelper.ShowOKAlertMessageBox(title, specialMessage == "" ? errorMessage : specialMessage);
				}
				
				ExitScreen();
			}
			
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}
		
		public void End() {
			End(true, "");
		}
		
		public void End(bool success, string message) {
			isEnd = true;
			isSuccess = success;
			specialMessage = message;
		}
		
		public override void Draw(GameTime gameTime) {
			ScreenManager.SpriteBatch.Begin();
			
			ScreenManager.SpriteBatch.Draw(blank, (Rectangle)new RectangleF(Vector2.Zero, Global.ScreenSize), new Color(0, 0, 0, 150));
			// A full-screen dim at alpha 150, then a 400 by 150 panel centred at the same alpha,
			// which makes the panel darker.
			ScreenManager.SpriteBatch.Draw(blank, (Rectangle)new RectangleF(Global.ScreenCenter - new Vector2(200, 75), new Vector2(400, 150)), new Color(0, 0, 0, 150));
			
			ScreenManager.SpriteBatch.Draw(scoreloopIcon.Texture, Global.ScreenCenter - new Vector2(0, 25), null, Color.White, rotation, scoreloopIcon.Origin, 1, SpriteEffects.None, 0);
			
			// Subtracting half the measured size centres the label, which then moves 25 pixels
			// below centre, mirroring the icon 25 above.
			ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, loadingText, Global.ScreenCenter - ScreenManager.Font.MeasureString(loadingText) / 2 + new Vector2(0, 25), Color.White);
			ScreenManager.SpriteBatch.End();
			
			base.Draw(gameTime);
		}
	}
}
