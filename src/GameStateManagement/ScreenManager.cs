#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Holds the game's screens: updates them, hands input to the top active one and draws them.
    /// It also saves them when the game is deactivated and rebuilds them after tombstoning.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        const string StateFile = "ScreenManager.dat";

        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        bool isInitialized;

        #endregion

        #region Properties

        /// <summary>
        /// Shared by all the screens.
        /// </summary>
        public SpriteBatch SpriteBatch { get; private set; }

        public SpriteFont Font { get; private set; }

        /// <summary>
        /// A single white pixel, for boxes and fades.
        /// </summary>
        public Texture2D BlankTexture { get; private set; }

        #endregion

        #region Initialization

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("Font/menufont");
            BlankTexture = new Texture2D(GraphicsDevice, 1, 1);
            BlankTexture.SetData(new[] { Color.White });

            foreach (GameScreen screen in screens)
                screen.Activate(false);
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
                screen.Unload();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the screens from the top down. The top active screen gets the input, and every
        /// screen below a screen that is not a popup is covered.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update();

            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(gameTime, input);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// Draws the screens from the bottom up.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
                screen.Activate(false);

            screens.Add(screen);
            TouchPanel.EnabledGestures = screen.EnabledGestures;
        }

        /// <summary>
        /// Removes the screen at once, without a transition.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (!screens.Remove(screen))
                return;
            screensToUpdate.Remove(screen);

            if (isInitialized)
                screen.Unload();

            if (screens.Count > 0)
                TouchPanel.EnabledGestures = screens[screens.Count - 1].EnabledGestures;
        }

        /// <summary>
        /// A copy of the screens, bottom first.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Darkens the whole screen by alpha.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            SpriteBatch.Begin();
            SpriteBatch.Draw(BlankTexture, GraphicsDevice.Viewport.Bounds, Color.Black * alpha);
            SpriteBatch.End();
        }

        /// <summary>
        /// Saves every serializable screen, then tells each screen the game is deactivated.
        /// </summary>
        public void Deactivate()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            using (BinaryWriter writer = new BinaryWriter(storage.CreateFile(StateFile)))
            {
                List<GameScreen> saved = screens.FindAll(s => s.IsSerializable);
                writer.Write(saved.Count);
                foreach (GameScreen screen in saved)
                {
                    MemoryStream data = new MemoryStream();
                    screen.Serialize(data);
                    byte[] bytes = data.ToArray();

                    writer.Write(screen.GetType().AssemblyQualifiedName);
                    writer.Write(screen.ControllingPlayer.HasValue ? (int)screen.ControllingPlayer.Value : -1);
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                }
            }

            foreach (GameScreen screen in screens.ToArray())
                screen.Deactivate();
        }

        /// <summary>
        /// A preserved instance re-activates its screens. Otherwise the saved screens are rebuilt
        /// through the IScreenFactory service; false when none were saved.
        /// </summary>
        public bool Activate(bool instancePreserved)
        {
            if (instancePreserved)
            {
                foreach (GameScreen screen in screens.ToArray())
                    screen.Activate(true);
                return true;
            }

            IScreenFactory factory = (IScreenFactory)Game.Services.GetService(typeof(IScreenFactory));

            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!storage.FileExists(StateFile))
                    return false;

                using (BinaryReader reader = new BinaryReader(storage.OpenFile(StateFile, FileMode.Open)))
                {
                    for (int count = reader.ReadInt32(); count > 0; count--)
                    {
                        GameScreen screen = factory.CreateScreen(Type.GetType(reader.ReadString()));
                        int player = reader.ReadInt32();
                        byte[] bytes = reader.ReadBytes(reader.ReadInt32());

                        AddScreen(screen, player < 0 ? (PlayerIndex?)null : (PlayerIndex)player);
                        screen.Deserialize(new MemoryStream(bytes));
                    }
                }
                storage.DeleteFile(StateFile);
            }

            return screens.Count > 0;
        }

        #endregion
    }
}
