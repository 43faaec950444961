[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace OperationSneakPeek.Tests
{
    using System;
    using System.IO.IsolatedStorage;
    using System.Reflection;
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
            this.Step(1);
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

        public static Levels.MapCell Cell
        {
            get { return Levels.LevelManager.CurrentMap.CurrentMapCell; }
        }

        /// <summary>
        /// One pass of the game's run loop: SDL's events, then one frame.
        /// </summary>
        public void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                object platform = typeof(Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.Game);
                platform.GetType().GetMethod("SdlRunLoop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(platform, null);
                this.Game.RunOneFrame();
            }
        }

        public bool StepUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                this.Step(1);
            }

            return condition();
        }

        public void Tap(int x, int y)
        {
            _TouchId++;
            PhoneTouchPanel.Feed(_TouchId, TouchLocationState.Pressed, new Vector2(x, y));
            this.Step(2);
            PhoneTouchPanel.Feed(_TouchId, TouchLocationState.Released, new Vector2(x, y));
            this.Step(12);
        }

        public void DoubleTap(int x, int y)
        {
            for (int i = 0; i < 2; i++)
            {
                _TouchId++;
                PhoneTouchPanel.Feed(_TouchId, TouchLocationState.Pressed, new Vector2(x, y));
                this.Step(1);
                PhoneTouchPanel.Feed(_TouchId, TouchLocationState.Released, new Vector2(x, y));
                this.Step(1);
            }

            this.Step(3);
        }

        /// <summary>
        /// Plays the first map past its message box, with the avatar standing at x, y.
        /// </summary>
        public void PlayFirstMapAt(int x, int y)
        {
            this.PlayMap(105);
            this.Tap(400, 240);
            Assert.False(Util.MessageBox.ShowMessageBox);
            this.PlaceAvatar(x, y);
        }

        public void PlaceAvatar(int x, int y)
        {
            Cache.Avatar.CurrentPosition = new Vector2(x, y);
            Cache.Avatar.FuturePosition = Cache.Avatar.CurrentPosition;
        }

        /// <summary>
        /// Ends whatever is played and returns to the menu, as the last message box of a map does.
        /// </summary>
        public void ToMenu()
        {
            Util.MessageBox.ShowMessageBox = false;
            Util.MessageBox.IsLastMessageBox = false;
            World.WorldManager.PauseON = false;
            World.WorldManager.IsDefusingBomb = false;
            World.MapScanner.IsShown = false;
            World.WorldManager.ClearGameWorld();
            ClearStorage();
            World.WorldManager.LoadGameConfig();
            Cache.SetCurrentScreen(Cache.Screen.Menu);
            this.Step(2);
        }

        /// <summary>
        /// Forgets the points and stars kept per map.
        /// </summary>
        public static void ClearStorage()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (store.FileExists("MapStates.xml"))
                {
                    store.DeleteFile("MapStates.xml");
                }
            }
        }

        /// <summary>
        /// From the menu, taps Play and the map tile at x, then waits for play and its first message box.
        /// </summary>
        public void PlayMap(int x)
        {
            this.ToMenu();
            this.Tap(100, 200);
            Assert.Equal(Cache.Screen.MapSelector, Cache.CurrentScreen);
            this.Tap(x, 125);
            Assert.True(this.StepUntil(() => Util.MessageBox.ShowMessageBox, 60));
            Assert.Equal(Cache.Screen.Game, Cache.CurrentScreen);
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
