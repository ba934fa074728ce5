// Stand-in for the ad services (AdDuplex and pubCenter), which can't be reached here: it draws a
// blank box of an ad's size where the screens put the ad.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Prirobex
{
    public static class AdManager
    {
        static readonly Vector2 AdSize = new Vector2(480, 80);

        static Game game;
        static Texture2D blank;

        /// <summary>
        /// Ads show only in the free version.
        /// </summary>
        public static bool AdsEnabled;
        public static Vector2 AdPosition;

        public static void Initialize(Game game)
        {
            AdManager.game = game;
        }

        public static void LoadContent()
        {
            blank = new Texture2D(game.GraphicsDevice, 1, 1);
            blank.SetData(new[] { Color.White });
        }

        /// <summary>
        /// There are no ads to fetch or rotate.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
        }

        public static void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (!AdsEnabled || !GameInformation.IsFreeVersion)
                return;

            spriteBatch.Begin();
            spriteBatch.Draw(blank, new RectangleF(AdPosition, AdSize), Color.DarkGray * 0.8f);
            spriteBatch.End();
        }
    }
}
