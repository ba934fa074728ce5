using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Prirobex
{
    /// <summary>
    /// State shared across the game.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Total game time in milliseconds, set every update.
        /// </summary>
        public static double TotalMS;
        public static float FramesPerSecond;

        public static HighScoreData HighScoreData;
        public static Settings Settings = new Settings();

        public static GraphicsDeviceManager Graphics;
        public static SpriteBatch SpriteBatch;
        public static Vector2 ScreenCenter;
        public static Vector2 ScreenSize;

        /// <summary>
        /// The camera's transform, and where it has moved to.
        /// </summary>
        public static Matrix View = Matrix.Identity;
        public static Vector2 CameraPosition;

        public static bool IsGameOver;
    }
}
