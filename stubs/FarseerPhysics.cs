// Stand-in for Farseer Physics, which is not served on NuGet: a small 2-D world of axis-aligned
// rectangles. Gravity and forces move dynamic bodies, static bodies stay where they are put, and a
// dynamic body that touches a static one raises OnCollision and is stopped at its surface.
using System;
using System.Collections.Generic;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    /// <summary>
    /// An axis-aligned box given by its corners.
    /// </summary>
    public struct AABB
    {
        public Vector2 LowerBound;
        public Vector2 UpperBound;

        public AABB(Vector2 center, Vector2 size)
        {
            LowerBound = center - size / 2;
            UpperBound = center + size / 2;
        }

        public bool Overlaps(AABB other)
        {
            return LowerBound.X < other.UpperBound.X && other.LowerBound.X < UpperBound.X &&
                   LowerBound.Y < other.UpperBound.Y && other.LowerBound.Y < UpperBound.Y;
        }
    }
}

// The game imports these namespaces; nothing it calls lives in them.
namespace FarseerPhysics.Common { }
namespace FarseerPhysics.Dynamics.Joints { }

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// A touch between two fixtures.
    /// </summary>
    public class Contact
    {
    }
}

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic,
    }

    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    /// <summary>
    /// A rectangle fixed to a body, centred at Offset from the body's position.
    /// </summary>
    public class Fixture
    {
        public Body Body { get; private set; }
        public Vector2 Offset { get; private set; }
        public Vector2 Size { get; private set; }

        internal Fixture(Body body, Vector2 size, Vector2 offset)
        {
            Body = body;
            Size = size;
            Offset = offset;
        }

        internal AABB Bounds
        {
            get { return new AABB(Body.Position + Offset, Size); }
        }
    }

    public class Body
    {
        internal readonly List<Fixture> FixtureList = new List<Fixture>();
        Vector2 force;

        public Vector2 Position { get; set; }
        public Vector2 LinearVelocity { get; set; }
        public float Rotation { get; set; }
        public BodyType BodyType { get; set; }
        public float Mass { get; set; }
        public float Friction { get; set; }

        public event OnCollisionEventHandler OnCollision;

        public bool IsStatic
        {
            get { return BodyType == BodyType.Static; }
            set { BodyType = value ? BodyType.Static : BodyType.Dynamic; }
        }

        /// <summary>
        /// The force acts on the next step, then is cleared.
        /// </summary>
        public void ApplyForce(Vector2 force)
        {
            if (BodyType == BodyType.Dynamic)
                this.force += force;
        }

        public void ApplyLinearImpulse(Vector2 impulse)
        {
            if (BodyType == BodyType.Dynamic && Mass > 0)
                LinearVelocity += impulse / Mass;
        }

        internal Fixture AddFixture(Vector2 size, Vector2 offset, float density)
        {
            Fixture fixture = new Fixture(this, size, offset);
            FixtureList.Add(fixture);
            Mass += density * size.X * size.Y;
            return fixture;
        }

        internal void Integrate(Vector2 gravity, float dt)
        {
            if (BodyType != BodyType.Dynamic)
                return;
            Vector2 acceleration = gravity + (Mass > 0 ? force / Mass : Vector2.Zero);
            LinearVelocity += acceleration * dt;
            Position += LinearVelocity * dt;
            force = Vector2.Zero;
        }

        /// <summary>
        /// Raises OnCollision for the touch; true keeps the contact.
        /// </summary>
        internal bool Collide(Fixture mine, Fixture other)
        {
            if (OnCollision == null)
                return true;
            bool keep = true;
            foreach (OnCollisionEventHandler handler in OnCollision.GetInvocationList())
                keep &= handler(mine, other, new Contact());
            return keep;
        }

        /// <summary>
        /// Moves this body out of the other box along the shallower axis, and stops it there.
        /// </summary>
        internal void Separate(AABB mine, AABB other)
        {
            float left = mine.UpperBound.X - other.LowerBound.X;
            float right = other.UpperBound.X - mine.LowerBound.X;
            float up = mine.UpperBound.Y - other.LowerBound.Y;
            float down = other.UpperBound.Y - mine.LowerBound.Y;
            float dx = left < right ? -left : right;
            float dy = up < down ? -up : down;
            if (Math.Abs(dx) < Math.Abs(dy))
            {
                Position += new Vector2(dx, 0);
                LinearVelocity = new Vector2(0, LinearVelocity.Y);
            }
            else
            {
                Position += new Vector2(0, dy);
                LinearVelocity = new Vector2(LinearVelocity.X, 0);
            }
        }
    }

    public class World
    {
        readonly Vector2 gravity;

        public List<Body> BodyList { get; private set; }

        public World(Vector2 gravity)
        {
            this.gravity = gravity;
            BodyList = new List<Body>();
        }

        public void RemoveBody(Body body)
        {
            BodyList.Remove(body);
        }

        /// <summary>
        /// Advances the world by dt seconds. A step of zero or less leaves everything as it is.
        /// </summary>
        public void Step(float dt)
        {
            if (dt <= 0)
                return;

            Body[] bodies = BodyList.ToArray();
            foreach (Body body in bodies)
            {
                if (body.BodyType != BodyType.Dynamic)
                    continue;
                body.Integrate(gravity, dt);

                foreach (Body other in bodies)
                {
                    if (other.BodyType != BodyType.Static)
                        continue;
                    foreach (Fixture mine in body.FixtureList)
                    {
                        foreach (Fixture theirs in other.FixtureList)
                        {
                            if (mine.Bounds.Overlaps(theirs.Bounds) && body.Collide(mine, theirs))
                                body.Separate(mine.Bounds, theirs.Bounds);
                        }
                    }
                }
            }
        }
    }
}

namespace FarseerPhysics.Factories
{
    using FarseerPhysics.Dynamics;

    public static class BodyFactory
    {
        /// <summary>
        /// A static body at the origin holding one width by height rectangle.
        /// </summary>
        public static Body CreateRectangle(World world, float width, float height, float density)
        {
            return CreateRectangle(world, width, height, density, Vector2.Zero);
        }

        /// <summary>
        /// A static body at position holding one width by height rectangle.
        /// </summary>
        public static Body CreateRectangle(World world, float width, float height, float density, Vector2 position)
        {
            Body body = new Body { Position = position };
            body.AddFixture(new Vector2(width, height), Vector2.Zero, density);
            world.BodyList.Add(body);
            return body;
        }
    }

    public static class FixtureFactory
    {
        /// <summary>
        /// Adds a width by height rectangle to body, centred at offset from the body's position.
        /// </summary>
        public static Fixture AttachRectangle(float width, float height, float density, Vector2 offset, Body body)
        {
            return body.AddFixture(new Vector2(width, height), offset, density);
        }
    }
}
