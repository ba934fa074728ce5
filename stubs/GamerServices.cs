// Stand-in for the phone's dialogs (XNA GamerServices, not part of MonoGame): the keyboard dialog
// and the message box are answered on the console. Each answers before Begin... returns, and
// runs its callback then.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert,
    }

    public static class Guide
    {
        /// <summary>
        /// The finished dialog, holding its answer.
        /// </summary>
        class Answer : IAsyncResult
        {
            public object Result;
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }

        /// <summary>
        /// Prints the dialog and reads one line: an empty line keeps the default text, the end of
        /// input cancels (null).
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine("[Keyboard] " + title + ": " + description + " [" + defaultText + "]");
            string line = Console.ReadLine();
            return Finish(line == "" ? defaultText : line, callback, state);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((Answer)result).Result;
        }

        /// <summary>
        /// Prints the message and its numbered buttons and reads the number chosen: an empty line
        /// or the end of input chooses focusButton.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            string[] choices = buttons.ToArray();
            Console.WriteLine("[Message] " + title + ": " + text);
            for (int i = 0; i < choices.Length; i++)
                Console.WriteLine("  " + i + ") " + choices[i]);

            int chosen;
            string line;
            do
                line = Console.ReadLine();
            while (!string.IsNullOrEmpty(line) && !(int.TryParse(line, out chosen) && chosen >= 0 && chosen < choices.Length));

            return Finish(string.IsNullOrEmpty(line) ? focusButton : int.Parse(line), callback, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((Answer)result).Result;
        }

        static IAsyncResult Finish(object answer, AsyncCallback callback, object state)
        {
            Answer result = new Answer { Result = answer, AsyncState = state };
            if (callback != null)
                callback(result);
            return result;
        }
    }
}
