#region Using Statements
using GameStateManagement;
using Microsoft.Xna.Framework;
#endregion

namespace Prirobex
{
    /// <summary>
    /// The base of the maker's games: the graphics, the screen manager and the game's details.
    /// </summary>
    public abstract class PrirobexGame : Game
    {
        #region Fields

        protected GraphicsDeviceManager graphics;
        protected ScreenManager screenManager;
        protected IScreenFactory screenFactory;

        #endregion

        #region Initialization

        protected PrirobexGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            InitGameInformation();
        }

        /// <summary>
        /// The window is made during initialization, so its title is set here.
        /// </summary>
        protected override void Initialize()
        {
            Window.Title = GameInformation.GameName;
            base.Initialize();
        }

        /// <summary>
        /// Fills in GameInformation.
        /// </summary>
        protected abstract void InitGameInformation();

        /// <summary>
        /// An 800x480 landscape back buffer.
        /// </summary>
        protected void InitializeLandscapeGraphics()
        {
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 480;
            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;

            Global.Graphics = graphics;
            Global.ScreenSize = new Vector2(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
        }

        /// <summary>
        /// Adds the screens a fresh start opens with.
        /// </summary>
        protected virtual void AddInitialScreens()
        {
        }

        #endregion
    }
}
