/*
 * A float rectangle for sprite destinations that fall between pixels. It has an explicit cast to
 * the integer Rectangle, and SpriteBatch.Draw overloads that turn the destination into a position
 * and a scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Prirobex
{
    /// <summary>
    /// A rectangle with float position and size.
    /// </summary>
    public struct RectangleF
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public RectangleF(Vector2 position, Vector2 size)
            : this(position.X, position.Y, size.X, size.Y)
        {
        }

        public static explicit operator Rectangle(RectangleF rectangle)
        {
            // The cast truncates toward zero: (2.7, -1.5, 10.9, 4.2) becomes (2, -1, 10, 4).
            return new Rectangle((int)rectangle.X, (int)rectangle.Y, (int)rectangle.Width, (int)rectangle.Height);
        }
    }

    /// <summary>
    /// SpriteBatch.Draw into a RectangleF.
    /// </summary>
    public static class RectangleFExtensions
    {
        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, RectangleF destination, Color color)
        {
            // Draws the whole texture, with no rotation and the origin at the top left.
            spriteBatch.Draw(texture, destination, null, color, 0, Vector2.Zero, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Like the Rectangle overload: origin is in the source texture's pixels.
        /// </summary>
        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, RectangleF destination, Rectangle? source,
            Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            // A null source means the whole texture, so the scale is measured against its full
            // size.
            Rectangle area = source ?? texture.Bounds;
            // For example, a 1x1 texture drawn into 480x80 gets a scale of (480, 80).
            Vector2 scale = new Vector2(destination.Width / area.Width, destination.Height / area.Height);
            // Origin and rotation act in texture pixels before scaling, as in the Rectangle
            // overload.
            spriteBatch.Draw(texture, new Vector2(destination.X, destination.Y), source, color, rotation, origin, scale, effects, layerDepth);
        }
    }
}
