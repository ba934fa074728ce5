/*
 * Controls the bird as a Farseer body. Initialize creates and launches it. Each Update pushes it
 * forward, turns it to face its velocity and publishes its position. HandleInput lifts it while
 * the screen is touched or Space is held. Any collision sets the shared game-over flag, after
 * which Update waits one second and replaces the gameplay screen with the game-over screen.
 * Snapshots carry that flag ahead of the base object data.
 */
using System;
using System.IO;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Devices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using Prirobex;

namespace Fly
{
    public class Player : GameObject
    {
        #region Fields

        Vector2 initialVelocity = Vector2.Zero;

        /// <summary>
        /// Shared by all players and loaded through LoadStaticContent. HandleInput switches the
        /// sprite between the two.
        /// </summary>
        static Texture2D playerDown;
        static Texture2D playerUp;

        SpriteFont font;

        /// <summary>
        /// Global.TotalMS at the moment game over was first seen. Zero means the delay has not
        /// started.
        /// </summary>
        double gameOverStart;

        /// <summary>
        /// Limits the explosion sound and vibration to the first collision.
        /// </summary>
        bool soundPlayed = false;
        #endregion

        #region Constructor

        public Player(GameplayScreen parent)
            : base(parent)
        {
            Parent = parent;

            Global.IsGameOver = false;
        }
        public override void Initialize()
        {
            Body = BodyFactory.CreateRectangle(WingItGame.World, 0.75f, 0.125f, 1f);
            Body.BodyType = BodyType.Dynamic;
            Body.Mass = 0.50f;
            // The start position is given in pixels and converted to meters. The launch force
            // scales with frame rate and is 200 at 60 frames per second.
            Body.Position = new Vector2(32, 80) / WingItGame.PixelsPerMeter;
            Body.ApplyForce(new Vector2(200.0f / 60f * Global.FramesPerSecond, 0));
            Body.Friction = 0;
            Body.OnCollision += new OnCollisionEventHandler(player_OnCollision);

            base.Initialize();
        }
        #endregion

        #region Collisions

        bool player_OnCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            if (!soundPlayed)
            {
                if (Global.Settings.IsVibrationEnabled)
                    VibrateController.Default.Start(TimeSpan.FromMilliseconds(500));
                AudioManager.PlayCue("explode1");
                soundPlayed = true;
            }
            // Every collision ends the game. Returning true keeps the contact, so Farseer still
            // resolves it physically.
            Global.IsGameOver = true;

            return true;
        }

        #endregion

        #region Load Content

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        public override void LoadContent(ContentManager content)
        {

            font = content.Load<SpriteFont>("Font/Font");

            //Check if static content has already been loaded.
            if (!GameObject.IsStaticContentLoaded)
                LoadStaticContent(content);

            Sprite = new Sprite(playerDown);
        
        }
        public static void LoadStaticContent(ContentManager content)
        {
            playerDown = content.Load<Texture2D>("Gameplay/bird");
            playerUp = content.Load<Texture2D>("Gameplay/bird_ascending");

            GameObject.IsStaticContentLoaded = true;
        }
        #endregion

        #region Update

        public override void Update( TimeSpan elapsedTime )
        {
            if (Parent.IsActive)
            {
                if (Global.IsGameOver)
                {
                    // The first game-over frame stamps the start time. Once more than 1000 ms have
                    // passed, the gameplay screen is removed and the game-over screen is added.
                    if (gameOverStart == 0.0f)
                        gameOverStart = Global.TotalMS;

                    if (Global.TotalMS - gameOverStart > 1000)
                    {
                        Parent.ScreenManager.RemoveScreen(Parent);

                        Parent.ScreenManager.AddScreen(new GameOverScreen(), PlayerIndex.One);
                    }
                }
                else
                {
                    // The forward push equals the frame time in seconds, about 0.0167 at 60 frames
                    // per second.
                    Body.ApplyForce(new Vector2((float)elapsedTime.TotalSeconds, 0));
                }
            }


            WingItGame.PlayerPosition = Body.Position;
            // Points the bird along its motion: a velocity of (3, -3) gives about -0.785 radians.
            Body.Rotation = (float)Math.Atan2(Body.LinearVelocity.Y, Body.LinearVelocity.X);

            base.Update(elapsedTime);
            if (initialVelocity == Vector2.Zero)
                initialVelocity = Body.LinearVelocity;
        }
        public void HandleInput( InputState input, TimeSpan gameTime )
        {
            // do not process input if game is over or   this screen is not active
            if (Global.IsGameOver || !Parent.IsActive)
            {
                return;
            }

            bool goUp = false;

            // Scaling by frame time keeps the lift per second roughly the same at any frame rate.
            Vector2 impulse = new Vector2(0, WingItGame.Impulse) * (float)gameTime.TotalSeconds;

            // Any touch point, or Space held on the first keyboard state, counts as a press. The
            // lift is applied on every frame the press lasts.
            if (input.TouchState.Count > 0 || input.CurrentKeyboardStates[0].IsKeyDown(Keys.Space))
            {
                Body.ApplyLinearImpulse(impulse);
                goUp = true;
            }

            if (goUp)
                Sprite.Texture = playerUp;
            else
                Sprite.Texture = playerDown;

        }
        #endregion

        #region Snapshots

        public override void Serialize(BinaryWriter writer)
        {
            // Deserialize reads this flag before the base data, so the write order here must
            // match.
            writer.Write(Global.IsGameOver);
            base.Serialize(writer);
        }
        public override void Deserialize(BinaryReader reader)
        {
            Global.IsGameOver = reader.ReadBoolean();
            base.Deserialize(reader);
            // Refreshes the shared position from the restored body so readers see the loaded
            // location.
            WingItGame.PlayerPosition = Body.Position;
        }
        #endregion

        #region Draw

        public override void Draw(SpriteBatch spriteBatch)
        {
            var drawPos = Body.Position * WingItGame.PixelsPerMeter;
            // Centering the origin makes the rotation pivot on the middle of the sprite.
            // Global.View is passed as the batch transform so the camera view applies.
            var origin = new Vector2(Sprite.Texture.Width / 2.0f, Sprite.Texture.Height / 2.0f);

            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Global.View);
            spriteBatch.Draw(Sprite.Texture, drawPos, null, Color.White, Body.Rotation, origin, 1.0f, SpriteEffects.None, 1.0f);

            spriteBatch.End();

            base.Draw(spriteBatch);
        }
        #endregion
    }
}
