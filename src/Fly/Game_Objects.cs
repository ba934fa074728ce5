/*
 * Defines physics-backed game objects: a base type that pairs a sprite with a Farseer body, a rock
 * obstacle, and a tree obstacle whose body has a trunk and a crown. Callers construct an object,
 * call Initialize to create and place its body in the shared WingItGame.World, call LoadContent to
 * build its sprite, and then run Update and Draw each frame. Positions and sizes stay in meters
 * and are scaled by PixelsPerMeter only when drawn. Serialize and Deserialize use the same field
 * order so a body's state can be restored, and Dispose detaches the body from the world.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using Prirobex;


namespace Fly
{
    public abstract class GameObject
    {
        public static bool IsStaticContentLoaded = false;

        #region Fields

        public Sprite Sprite;
        public Body Body;

        #endregion

        #region Properties

        public GameScreen Parent { get; set; }
        public bool Enabled { get; set; }

        #endregion

        #region Initialization

        public GameObject(GameScreen parent)
        {
            Parent = parent;
        }

        public virtual void Initialize()
        {
            this.Enabled = true;
        }

        #endregion

        public virtual void LoadContent(ContentManager content)
        {
        }

        #region State manager

        public virtual void Update(TimeSpan elapsedTime)
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Writes four floats in the order position X, position Y, velocity X, velocity Y, and
        /// Deserialize reads them back in that order. Subclasses that add fields write theirs
        /// before calling this, so the reads line up.
        /// </summary>
        public virtual void Serialize(BinaryWriter writer)
        {
            writer.Write(Body.Position.X);
            writer.Write(Body.Position.Y);
            writer.Write(Body.LinearVelocity.X);
            writer.Write(Body.LinearVelocity.Y);
        }

        public virtual void Deserialize(BinaryReader reader)
        {
            Body.ApplyForce(new Vector2(-100, 0));
            // C# evaluates the two ReadSingle arguments left to right, so the first float becomes
            // X and the second Y, matching the order Serialize wrote them.
            Body.Position = new Vector2(reader.ReadSingle(), reader.ReadSingle());
            Body.LinearVelocity = new Vector2(reader.ReadSingle(), reader.ReadSingle());
        }

        #endregion

        #region Disposal

        public virtual void Dispose(bool disposing)
        {
            // The membership check stops a second Dispose call, or a call on a body already
            // removed, from asking the world to remove a body it no longer holds.
            if (WingItGame.World.BodyList.Contains(Body))
                WingItGame.World.RemoveBody(Body);

            Enabled = false;
        }

        #endregion
    }
}


namespace Fly
{
    public class Obstacle : GameObject
    {
        /// <summary>
        /// Collision size in meters: 85 by 110 pixels divided by 64 gives about 1.33 by 1.72
        /// meters, and DrawObstacle multiplies back to recover the pixel size.
        /// </summary>
        protected Vector2 size = new Vector2(85, 110) / WingItGame.PixelsPerMeter;

        protected Vector2 _position;

        /// <summary>
        /// Set by Update once the player is far enough ahead. The obstacle removes nothing itself,
        /// so whoever holds the list must check the flag.
        /// </summary>
        public bool RemoveMe;

        List<Obstacle> _container;

        static Texture2D texture;
        // Each obstacle kind has its own flag, so another type's loading does not skip its texture.
        public new static bool IsStaticContentLoaded = false;


        public Obstacle(GameScreen parent, List<Obstacle> container, Vector2 position)
            : base(parent)
        {
            _position = position;
            _container = container;
        }

        public override void Initialize()
        {
            // Each call adds a new body to the world, so Initialize should run once per object.
            Body = BodyFactory.CreateRectangle(WingItGame.World, size.X, size.Y, 1f);
            Body.IsStatic = true;
            Body.Position = _position;

            base.Initialize();
        }

        public override void LoadContent(ContentManager content)
        {
            if (!IsStaticContentLoaded)
                LoadStaticContent(content);

            Sprite = new Sprite(texture);
            // Using the texture centre as the origin centres the image on the body position, which
            // is the centre of the rectangle.
            Sprite.Origin = new Vector2(Sprite.Texture.Width / 2, Sprite.Texture.Height / 2);
            base.LoadContent(content);
        }

        public static void LoadStaticContent(ContentManager content)
        {
            texture = content.Load<Texture2D>(@"Gameplay/rock");
            IsStaticContentLoaded = true;
        }

        public override void Update(TimeSpan elapsedTime)
        {
            // Flags the obstacle once it trails the player by more than 20 meters. With the player
            // at X = 50, an obstacle at X = 29 is flagged and one at X = 31 is not.
            if (WingItGame.PlayerPosition.X - 20 > Body.Position.X)
                RemoveMe = true;

            base.Update(elapsedTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawObstacle(spriteBatch, Sprite, size);
            base.Draw(spriteBatch);
        }

        protected virtual void DrawObstacle(SpriteBatch sBatch, Sprite sprite, Vector2 size)
        {
            // Position and size are both in meters here and become pixels through the same scale,
            // so the drawn rectangle matches the collision shape.
            var pos = Body.Position * WingItGame.PixelsPerMeter;
            var pixelSize = size * WingItGame.PixelsPerMeter;
            var origin = sprite.Origin;

            // Each obstacle begins and ends its own batch with the camera transform in
            // Global.View. The caller must not have a batch already begun on this SpriteBatch,
            // because XNA rejects a second Begin.
            sBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Global.View);
            sBatch.Draw(sprite.Texture, new RectangleF(pos, pixelSize), null, Color.White, 0, origin, SpriteEffects.None, 1);
            sBatch.End();
        }

        public override void Serialize(BinaryWriter writer)
        {
            // The flag is written ahead of the base body data and is read back first in
            // Deserialize.
            writer.Write(RemoveMe);
            base.Serialize(writer);
        }

        public override void Deserialize(BinaryReader reader)
        {
            RemoveMe = reader.ReadBoolean();
            base.Deserialize(reader);
        }
    }

    public class TreeObstacle : Obstacle
    {
        /// <summary>
        /// Static fields belong to their declaring class, so this hides Obstacle's texture and
        /// keeps the tree and rock images apart.
        /// </summary>
        static Texture2D texture;
        public new static bool IsStaticContentLoaded = false;

        public TreeObstacle(GameScreen parent, List<Obstacle> container, Vector2 position)
            : base(parent, container, position)
        {
        }

        /// <summary>
        /// Replaces the base Initialize entirely, because calling it would create a second,
        /// rock-sized body. Enabled is set here instead.
        /// </summary>
        public override void Initialize()
        {
            // Two by three meters, which draws at 128 by 192 pixels.
            size = new Vector2(2, 3);
            var fieldBottom = Global.ScreenSize / WingItGame.PixelsPerMeter;

            // Rests the tree on the field floor. With a screen height of 480 pixels the field is
            // 7.5 meters tall, so the centre sits at 7.5 - 1.5 - 0.5 = 5.5 meters.
            _position.Y = fieldBottom.Y - size.Y / 2 - 0.5f;


            Vector2 textureCenter = new Vector2(64, 96);
            // The crown centre at texture pixel (60, 55) lies (-4, -41) pixels from the texture
            // centre (64, 96), which is about (-0.06, -0.64) meters from the body origin.
            Vector2 crownOffset = (new Vector2(60, 55) - textureCenter) / WingItGame.PixelsPerMeter;
            Vector2 trunkOffset = (new Vector2(62, 135) + textureCenter) / WingItGame.PixelsPerMeter;

            Body = BodyFactory.CreateRectangle(WingItGame.World, 25 / WingItGame.PixelsPerMeter, 200 / WingItGame.PixelsPerMeter, 5f, trunkOffset);
            Body.IsStatic = true;
            Body.Position = _position;
            
            // A second fixture on the same static body, so the trunk and crown collide as one
            // obstacle.
            FixtureFactory.AttachRectangle(115f / WingItGame.PixelsPerMeter, 95f / WingItGame.PixelsPerMeter, 5f, crownOffset, Body);

            Enabled = true;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawObstacle(spriteBatch, Sprite, size);
        }

        public override void LoadContent(ContentManager content)
        {
            if (!IsStaticContentLoaded)
                LoadStaticContent(content);

            Sprite = new Sprite(texture);
            Sprite.Origin = new Vector2(Sprite.Texture.Width / 2, Sprite.Texture.Height / 2);
        }

        public static void LoadStaticContent(ContentManager content)
        {
            texture = content.Load<Texture2D>(@"Gameplay/tree");
            IsStaticContentLoaded = true;
        }
    }
}
