// Stand-in for the phone's Microsoft.Xna.Framework.GamerServices.Guide keyboard dialog, which
// MonoGame does not provide. The phone's dialog was modal: this one asks on the console the game
// was started from, reads one line from standard input and completes at once.
namespace Microsoft.Xna.Framework.GamerServices
{
    using System;
    using System.Threading;

    public static class Guide
    {
        public static bool IsVisible { get; private set; }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            IsVisible = true;
            Console.WriteLine(title);
            Console.WriteLine(description);
            KeyboardResult result = new KeyboardResult(state, Console.ReadLine());
            IsVisible = false;
            if (callback != null)
            {
                callback(result);
            }

            return result;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((KeyboardResult)result).Text;
        }

        private class KeyboardResult : IAsyncResult
        {
            public KeyboardResult(object state, string text)
            {
                this.AsyncState = state;
                this.Text = text;
            }

            public string Text { get; private set; }

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return new ManualResetEvent(true); }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }
}
