using System;
using System.Linq;
using System.Reflection;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Fly
{
    /// <summary>
    /// The phone's part: starts the game, lets the mouse act as the touch screen and raises the
    /// lifecycle events.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Raises Launching, or Activated after tombstoning, once the game is initialized, and
        /// hands the mouse's left button to the touch panel as a finger.
        /// </summary>
        class Phone : GameComponent
        {
            static readonly MethodInfo addTouchEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic,
                null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);

            bool activated;
            bool wasPressed;
            Vector2 lastPosition;

            public Phone(Game game, bool activated)
                : base(game)
            {
                this.activated = activated;
                UpdateOrder = -1;
            }

            public override void Initialize()
            {
                if (activated)
                    PhoneApplicationService.Current.RaiseActivated(false);
                else
                    PhoneApplicationService.Current.RaiseLaunching();
            }

            /// <summary>
            /// The touch panel takes the events as the mouse's, so EnableMouseTouchPoint and
            /// EnableMouseGestures decide whether they become touches and gestures. As with a
            /// finger, a move is reported only when the position changes.
            /// </summary>
            public override void Update(GameTime gameTime)
            {
                MouseState mouse = Mouse.GetState();
                bool pressed = mouse.LeftButton == ButtonState.Pressed;
                Vector2 position = new Vector2(mouse.X, mouse.Y);
                if (pressed != wasPressed || (pressed && position != lastPosition))
                {
                    TouchLocationState state = !wasPressed ? TouchLocationState.Pressed :
                        pressed ? TouchLocationState.Moved : TouchLocationState.Released;
                    addTouchEvent.Invoke(null, new object[] { 0, state, position, true });
                }
                wasPressed = pressed;
                lastPosition = position;
            }
        }

        /// <summary>
        /// --activated starts as the phone does when it returns to a tombstoned game.
        /// </summary>
        static void Main(string[] args)
        {
            using (WingItGame game = Start(args))
                game.Run();
        }

        public static WingItGame Start(string[] args)
        {
            WingItGame game = new WingItGame();

            TouchPanel.EnableMouseTouchPoint = true;
            TouchPanel.EnableMouseGestures = true;

            game.Components.Add(new Phone(game, args.Contains("--activated")));
            game.Exiting += (sender, e) => PhoneApplicationService.Current.RaiseClosing();

            return game;
        }
    }
}
