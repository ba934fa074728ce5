#region Using Statements
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Where a screen stands in its transition on or off.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }


    /// <summary>
    /// One layer of the game's screens: a menu, the gameplay or a popup. The ScreenManager updates,
    /// hands input to and draws its screens.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        protected ContentManager content;

        bool otherScreenHasFocus;

        #endregion

        #region Properties

        /// <summary>
        /// A popup leaves the screens beneath it uncovered.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// Serializable screens are saved when the game is deactivated and rebuilt after
        /// tombstoning.
        /// </summary>
        public bool IsSerializable { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully on, 1 when fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; }

        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; }

        /// <summary>
        /// An exiting screen transitions off and then removes itself.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// Whether this screen is on and has the focus.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The player whose input this screen takes; null takes any player's.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        /// <summary>
        /// The touch gestures this screen reads while it is on top.
        /// </summary>
        public GestureType EnabledGestures { get; protected set; }

        #endregion

        #region Initialization

        protected GameScreen()
        {
            IsSerializable = true;
            TransitionPosition = 1;
        }

        /// <summary>
        /// Loads the screen's content; a preserved instance still holds it.
        /// </summary>
        public virtual void Activate(bool instancePreserved) { }

        /// <summary>
        /// Called when the game is deactivated.
        /// </summary>
        public virtual void Deactivate() { }

        /// <summary>
        /// Called when the screen is removed.
        /// </summary>
        public virtual void Unload()
        {
            if (content != null)
                content.Unload();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Moves the transition along. Runs whether or not the screen is active.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition toward its end; false once it is there.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 :
                (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition = MathHelper.Clamp(TransitionPosition + delta * direction, 0, 1);

            return direction < 0 ? TransitionPosition > 0 : TransitionPosition < 1;
        }

        /// <summary>
        /// Input reaches only the top active screen. The phone's Back closes the screen.
        /// </summary>
        public virtual void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                ExitScreen();
        }

        public virtual void Draw(GameTime gameTime) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes what the screen needs to come back after tombstoning.
        /// </summary>
        public virtual void Serialize(Stream stream) { }

        /// <summary>
        /// Reads what Serialize wrote.
        /// </summary>
        public virtual void Deserialize(Stream stream) { }

        /// <summary>
        /// Transitions the screen off, then removes it.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                IsExiting = true;
        }

        #endregion
    }
}
