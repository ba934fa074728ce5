/*
 * Each player slot keeps two snapshots, the last frame's and the current one, and a "new" press
 * means down in the current snapshot but up in the last. Update must run exactly once per frame
 * before any screen asks; a second call in the same frame would make both snapshots equal and
 * every new press would read false. The menu and pause queries join key and button checks with
 * short-circuit ||, so the out playerIndex comes from the first check that passes. Touches and
 * gestures are replaced on each Update rather than compared.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Reads the keyboard, game pads and touch panel once a frame, and answers what the screens
    /// ask of them. Escape stands for the phone's Back button.
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// One slot per PlayerIndex value, One to Four; the loops cast the slot number straight to
        /// PlayerIndex.
        /// </summary>
        public const int MaxInputs = 4;

        /// <summary>
        /// Indexed by (int)PlayerIndex, and only slot 0 ever holds a real keyboard reading.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];

        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        public TouchCollection TouchState = new TouchCollection(new TouchLocation[0]);

        /// <summary>
        /// Holds only the gestures read by the latest Update, since that call clears it first.
        /// </summary>
        public readonly List<GestureSample> Gestures = new List<GestureSample>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the latest input. The keyboard belongs to the first player.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // Copying current into last before reading gives the one-frame history the IsNew
                // methods compare against.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // Slots 1 to 3 get a KeyboardState with no keys down, so a key press only ever
                // counts for player One.
                CurrentKeyboardStates[i] = i == 0 ? Keyboard.GetState() : new KeyboardState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }

            TouchState = TouchPanel.GetState();

            Gestures.Clear();
            // Reading a gesture takes it off the panel's queue, so draining it here shows each
            // gesture to the screens in one frame only.
            while (TouchPanel.IsGestureAvailable)
                Gestures.Add(TouchPanel.ReadGesture());
        }

        /// <summary>
        /// Whether the key was pressed this frame, by the controlling player or, when that is
        /// null, by any player; playerIndex tells who.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // With a controlling player only that slot is checked; a key held across frames is
            // true only in its first frame.
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }

            // With no controlling player each slot is tried in turn through the branch above; e.g.
            // player Three pressing Enter returns true with playerIndex Three.
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewKeyPress(key, (PlayerIndex)i, out playerIndex))
                    return true;
            }
            // The out value must be set, so it is One even though nobody pressed; callers should
            // read it only after a true result.
            playerIndex = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// Like IsNewKeyPress, for a game pad button.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i, out playerIndex))
                    return true;
            }
            playerIndex = PlayerIndex.One;
            return false;
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Once a check passes the rest are skipped, so playerIndex tells who pressed the first
            // matching key or button.
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Escape or the Back button.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Escape and Back also count in IsPauseGame, so a screen asking both sees one press as
            // both a cancel and a pause.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // The player is dropped; callers only learn whether someone pressed.
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Escape, or the Back or Start button.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // Start counts here and in IsMenuSelect alike.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        #endregion
    }
}
