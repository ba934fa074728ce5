using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Prirobex
{
    /// <summary>
    /// A texture and the point it is drawn and turned about.
    /// </summary>
    public class Sprite
    {
        public Texture2D Texture;

        /// <summary>
        /// The texture's centre unless set otherwise.
        /// </summary>
        public Vector2 Origin;

        public Sprite(Texture2D texture)
        {
            Texture = texture;
            Origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
        }
    }
}
