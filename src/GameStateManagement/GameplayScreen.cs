/*
 * Runs one flight session. The constructor builds a fresh Farseer world with gravity, a ceiling, a
 * floor and the player, and Activate loads what they draw with. Each Update keeps the camera and
 * walls on the player, updates and prunes obstacles, spawns one every 15 metres ahead of the
 * player, steps physics while the screen is active, and pushes a three-count countdown on the
 * first active frame. Serialize and Deserialize save and restore that state in one fixed order.
 * Draw renders the world under the camera transform and puts the pause button on top.
 */
namespace GameStateManagement {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Media;
	using Microsoft.Xna.Framework.Input.Touch;
	using FarseerPhysics.Dynamics;
	using FarseerPhysics;
	using FarseerPhysics.Factories;
	using FarseerPhysics.Dynamics.Joints;
	using Prirobex;
	using Fly;
	
	public class GameplayScreen : GameScreen {
		SpriteFont gameFont;
		FrameRateCounter fpsCounter = new FrameRateCounter();
		
		Random random = new Random();
		
		List<Obstacle> obstacleList = new List<Obstacle>();
		
		Song bgMusic;
		
		Body topWall, bottomWall;
		
		Player player;
		
		/// <summary>
		/// World X, in metres, at which the next obstacle spawns; it starts at 15 and grows by 15
		/// per spawn.
		/// </summary>
		float nextObstacle = 15;
		
		Sprite background, pauseButton;
		
		public GameplayScreen() {
			TransitionOnTime = TimeSpan.FromSeconds(1.5);
			TransitionOffTime = TimeSpan.FromSeconds(.5);
			
			EnabledGestures = GestureType.Tap;
			
			Global.View = Matrix.Identity;
			Global.CameraPosition = Vector2.Zero;
			
			WingItGame.World = new World(Vector2.UnitY * WingItGame.Gravity);
			
			// Each wall is one metre tall and as wide as twice the back buffer in metres plus one.
			// The ceiling's centre at -0.5 puts its lower edge on the screen's top row.
			topWall = BodyFactory.CreateRectangle(WingItGame.World, Global.Graphics.PreferredBackBufferWidth / WingItGame.PixelsPerMeter * 2 + 1, 1, 20);
			topWall.Friction = 0;
			topWall.Position = new Vector2(0, -0.5f);
			
			bottomWall = BodyFactory.CreateRectangle(WingItGame.World, Global.Graphics.PreferredBackBufferWidth / WingItGame.PixelsPerMeter * 2 + 1, 1, 20);
			bottomWall.Friction = 0;
			bottomWall.Position = new Vector2(0, Global.Graphics.PreferredBackBufferHeight) / WingItGame.PixelsPerMeter;
			
			player = new Player(this);
			player.Initialize();
			
			AdManager.AdsEnabled = true;
			AdManager.AdPosition = new Vector2(Global.ScreenSize.X - 480, Global.ScreenSize.Y - 70);
		}
		
		public override void Activate(bool instancePreserved) {
			if(!instancePreserved) {
				if(content == null)
					content = new ContentManager(ScreenManager.Game.Services, "Content");
				
				gameFont = content.Load<SpriteFont>("Font/Font");
				
				Player.LoadStaticContent(content);
				Obstacle.LoadStaticContent(content);
				TreeObstacle.LoadStaticContent(content);
				
				player.LoadContent(content);
				
				background = new Sprite(content.Load<Texture2D>("Gameplay/background"));
				pauseButton = new Sprite(content.Load<Texture2D>("Interface/pause"));
				
				bgMusic = AudioManager.LoadSong("../Movement Proposition");
				
				// Keeps the time spent loading from arriving as one long first frame.
				ScreenManager.Game.ResetElapsedTime();
			}
		}
		
		public override void Deactivate() {
			base.Deactivate();
		}
		
		CountdownScreen cdScreen;
		bool gameJustStarted = true;
		
		/// <summary>
		/// Reads in exactly the order Serialize writes: start flag, nextObstacle, obstacle count,
		/// each obstacle with whether it is a tree, then player. Any pending countdown is removed
		/// first.
		/// </summary>
		public override void Deserialize(Stream stream) {
			if(cdScreen != null) {
				ScreenManager.RemoveScreen(cdScreen);
				cdScreen = null;
			}
			
			using(BinaryReader sr = new BinaryReader(stream)) {
				gameJustStarted = sr.ReadBoolean();
				nextObstacle = sr.ReadSingle();
				
				var obstacleCount = sr.ReadInt32();
				obstacleList = new List<Obstacle>();
				for(var i = 0; i < obstacleCount; i++) {
					// Each obstacle is built at the origin, and its saved state is read only after
					// Initialize and LoadContent.
					var o = sr.ReadBoolean() ? new TreeObstacle(this, obstacleList, Vector2.Zero) : new Obstacle(this, obstacleList, Vector2.Zero);
					o.Initialize();
					o.LoadContent(ScreenManager.Game.Content);
					o.Deserialize(sr);
					obstacleList.Add(o);
				}
				
				player.Deserialize(sr);
				
				// Moves the view and walls to the restored player before the next draw.
				UpdateCamera();
			}
		}
		
		public override void Serialize(Stream stream) {
			using(BinaryWriter sw = new BinaryWriter(stream)) {
				sw.Write(gameJustStarted);
				sw.Write(nextObstacle);
				
				sw.Write(obstacleList.Count);
				foreach(var o in obstacleList) {
					// The flag comes before each obstacle so Deserialize knows which type to
					// construct.
					sw.Write(o is TreeObstacle);
					o.Serialize(sw);
				}
				
				player.Serialize(sw);
			}
		}
		
		public override void Unload() {
			AudioManager.StopMusic(true);
			
			// i--, i++ leaves i at 0, so each pass disposes and removes the first obstacle until
			// the list is empty.
			for(int i = 0; i < obstacleList.Count; i--, i++) {
				Obstacle o = obstacleList[i];
				UnloadObject(o);
				obstacleList.Remove(o);
			}
			
			UnloadObject(player);
			// UpdateCamera and HandleInput return early or skip the player when it is null.
			player = null;
			
			base.Unload();
		}
		
		void UnloadObject(GameObject o) {
			o.Enabled = false;
			o.Dispose(true);
		}
		
		void UpdateCamera() {
			if(player == null) return;

			// The camera follows only once the player passes a quarter of the screen width, and
			// from then on keeps the player at that quarter. On an 800-pixel screen, a player at
			// 1000 px gives CameraPosition.X = -(1000 - 200) = -800, which draws the player at 200
			// px.
			if(player.Body.Position.X > (Global.ScreenCenter.X / WingItGame.PixelsPerMeter) / 2) {
				Global.CameraPosition.X = ((player.Body.Position.X * WingItGame.PixelsPerMeter) - (Global.ScreenCenter.X / 2)) * -1;
				// The two centre translations cancel, leaving a plain shift by CameraPosition.
				Global.View = Matrix.CreateTranslation(new Vector3(Global.CameraPosition - Global.ScreenCenter, 0)) *
						Matrix.CreateTranslation(new Vector3(Global.ScreenCenter, 0));
				
				// The walls slide along with the view so they stay under the visible area.
				topWall.Position = -Global.CameraPosition / WingItGame.PixelsPerMeter - new Vector2(0, 0.5f);
				bottomWall.Position = new Vector2(-Global.CameraPosition.X / WingItGame.PixelsPerMeter, bottomWall.Position.Y);
			}
		}
		
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
			// Passing false for coveredByOtherScreen keeps the screen from transitioning off under
			// a popup such as the pause menu; pausing instead comes from the IsActive check below.
			base.Update(gameTime, otherScreenHasFocus, false);

			if(IsExiting) return;
			
			UpdateCamera();
			
			if(!AudioManager.IsSongPlaying) {
				AudioManager.PlayMusic(bgMusic, true);
			}
			
			for(var i = 0; i < obstacleList.Count; i++) {
				Obstacle o = obstacleList[i];
				
				if(o.Enabled) {
					o.Update(gameTime.ElapsedGameTime);
					
					if(o.RemoveMe) {
						o.Dispose(true);
						obstacleList.Remove(o);
						// Steps back so the obstacle shifted into this slot is not skipped.
						i--;
					}
				}
			}
			
			if(player.Enabled) {
				player.Update(gameTime.ElapsedGameTime);
			}
			
			fpsCounter.OnUpdate(gameTime.ElapsedGameTime);
			
			var num = fpsCounter.FramesPerSecond.Replace("FPS: ", "");
			// Strips the counter's prefix; if the parse fails, TryParse stores 0.
			float.TryParse(num, out Global.FramesPerSecond);
			
			if(coveredByOtherScreen) {
				// pauseAlpha moves 1/32 per update, so a full fade in or out takes 32 updates.
				pauseAlpha = Math.Min(pauseAlpha + (1f / 32f), 1);
			} else {
				pauseAlpha = Math.Max(pauseAlpha - (1f / 32), 0);
			}
			
			if(IsActive) {
				if(WingItGame.PlayerPosition.X + 14 > nextObstacle) {
					// r lies in [1.5, 7). Rounding r/5 to one decimal and multiplying back snaps
					// the height to 0.5-metre steps from 1.5 to 7. For r = 3.37, 0.674 rounds to
					// 0.7, giving y = 3.5.
					var r = random.NextDouble() * 5.5 + 1.5;
					
					var pos = new Vector2(nextObstacle, (float)Math.Round(r / 5, 1) * 5);
					
					Obstacle o;
					// Y grows downward, so spawns above the line at 60 percent of the screen
					// height get a plain obstacle, and lower ones nearer the floor get a tree.
					if(pos.Y < (Global.ScreenSize.Y / WingItGame.PixelsPerMeter) * 0.6f) {
						o = new Obstacle(this, obstacleList, pos);
					} else {
						o = new TreeObstacle(this, obstacleList, pos);
					}
					
					o.Initialize();
					o.LoadContent(ScreenManager.Game.Content);
					
					obstacleList.Add(o);
					
					nextObstacle += 15;
				}
				
				if(!coveredByOtherScreen && !otherScreenHasFocus && IsActive) {
					// Caps the step at 1/30 s so a long frame cannot move bodies in one large
					// jump; otherwise the world is stepped with zero time.
					WingItGame.World.Step(Math.Min((float)gameTime.ElapsedGameTime.TotalSeconds, (1f / 30f)));
				} else {
					WingItGame.World.Step(0);
				}
				
				// This flag is saved, so a restored session that had already begun gets no new
				// countdown.
				if(gameJustStarted) {
					cdScreen = new CountdownScreen(3);
					ScreenManager.AddScreen(cdScreen, ControllingPlayer);
					
					gameJustStarted = false;
				}
			}
		}
		
		public override void HandleInput(GameTime gameTime, InputState input) {
			if(input.IsPauseGame(ControllingPlayer)) {
				ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
			}

			if(player != null && player.Enabled) {
				player.HandleInput(input, gameTime.ElapsedGameTime);
			}
			
			foreach(var gesture in input.Gestures) {
				if(gesture.GestureType == GestureType.Tap) {
					Point g = new Point((int)gesture.Position.X, (int)gesture.Position.Y);
					// The tap area is the pause texture plus 20 pixels at the top-left, in screen
					// space, matching where the button is drawn without the view transform.
					Rectangle pauseRect = new Rectangle(0, 0, pauseButton.Texture.Width + 20, pauseButton.Texture.Height + 20);
					
					if(pauseRect.Contains(g)) {
						ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
					}
				}
			}
		}

		float pauseAlpha;
		
		public override void Draw(GameTime gameTime) {
			Color hue = new Color(63, 200, 244);
			ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, hue, 0, 0);
			
			SpriteBatch sb = ScreenManager.SpriteBatch;
			
			fpsCounter.OnDraw(gameTime.ElapsedGameTime);
			
			sb.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Global.View);
			
			// Integer division turns the ceiling's X into a tile index, and three copies 800
			// pixels apart are drawn around it. With a ceiling X of 20, (20*64 + 800)/800 = 2,
			// giving tiles at 800, 1600 and 2400.
			int x = ((int)topWall.Position.X * 64 + 800) / 800;
			
			sb.Draw(background.Texture, new Vector2((x - 1) * 800, 0), Color.White);
			sb.Draw(background.Texture, new Vector2(x * 800, 0), Color.White);
			sb.Draw(background.Texture, new Vector2(x * 800 + 800, 0), Color.White);
			
			// The floor's X equals the view's left edge in metres, so under the view transform the
			// text lands 20 pixels from the screen's left.
			sb.DrawString(gameFont, "Distance: " + ((int)WingItGame.PlayerPosition.X).ToString() + "m", new Vector2(bottomWall.Position.X * WingItGame.PixelsPerMeter + 20, Global.ScreenSize.Y - 32), Color.White);
			
			sb.End();
			
			foreach(var o in obstacleList) {
				o.Draw(sb);
			}
			
			player.Draw(sb);
			
			if(TransitionPosition > 0 || pauseAlpha > 0) {
				// With the transition finished and the game fully paused, alpha is Lerp(0, 1, 0.5)
				// = 0.5, half dark.
				float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

				ScreenManager.FadeBackBufferToBlack(alpha);
			}
			
			sb.Begin();
			// Drawn after the fade and without the view, so it stays fixed and undimmed.
			sb.Draw(pauseButton.Texture, new Vector2(8), Color.White);
			sb.End();
		}
	}
}
