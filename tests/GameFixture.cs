[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace OperationSneakPeek.Tests
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input.Touch;
    using Stubs;
    using Util;
    using Xunit;

    /// <summary>
    /// One game for all tests that run through the screens, created as Program creates it and
    /// stepped frame by frame; touches are fed as the touch stand-in feeds them.
    /// </summary>
    public class GameFixture : IDisposable
    {
        private static int _TouchId = 1000;

        public GameFixture()
        {
            this.Game = new Game1();
            this.Game.Components.Add(new PhoneTouchPanel(this.Game));
            this.Game.RunOneFrame();
            this.FirstScreen = Cache.CurrentScreen;
            DateTime start = DateTime.Now;
            this.StepUntil(() => Cache.CurrentScreen != Cache.Screen.SplashScreen1, 200);
            this.SplashSeconds = (DateTime.Now - start).TotalSeconds;
            this.ScreenAfterSplash = Cache.CurrentScreen;
        }

        public Game1 Game { get; private set; }

        public Cache.Screen FirstScreen { get; private set; }

        public double SplashSeconds { get; private set; }

        public Cache.Screen ScreenAfterSplash { get; private set; }

        public void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                this.Game.RunOneFrame();
            }
        }

        public bool StepUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                this.Game.RunOneFrame();
            }

            return condition();
        }

        public void Tap(int x, int y)
        {
            _TouchId++;
            PhoneTouchPanel.Feed(_TouchId, TouchLocationState.Pressed, new Vector2(x, y));
            this.Step(2);
            PhoneTouchPanel.Feed(_TouchId, TouchLocationState.Released, new Vector2(x, y));
            this.Step(3);
        }

        public void Dispose()
        {
            this.Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
