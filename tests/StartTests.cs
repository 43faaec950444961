/*
 * Checks the startup screens and the menu-to-store path by stepping and tapping one shared game
 * fixture, then reading static Cache and WorldManager state.
 */
namespace OperationSneakPeek.Tests
{
    using Util;
    using World;
    using Xunit;

    /// <summary>
    /// The Game collection gives each test the same fixture and stops them running in parallel.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameFixture _Game;

        public StartTests(GameFixture game)
        {
            this._Game = game;
        }

        [Fact]
        public void SplashGivesWayToTheMenuAfterThreeSeconds()
        {
            Assert.Equal(Cache.Screen.SplashScreen1, this._Game.FirstScreen);
            Assert.Equal(Cache.Screen.Menu, this._Game.ScreenAfterSplash);
            // The range leaves slack around three seconds.
            Assert.InRange(this._Game.SplashSeconds, 2.5, 6);
        }

        [Fact]
        public void SettingsBandOpensTheStoreWhoseAcquireSetsBothScannerDifficulties()
        {
            Cache.SetCurrentScreen(Cache.Screen.Menu);
            this._Game.Step(2);
            this._Game.Tap(100, 300);
            Assert.Equal(Cache.Screen.Store, Cache.CurrentScreen);
            this._Game.Tap(480, 120);
            Assert.Equal(8, WorldManager.WorldConfig.ScannerDifficulty);
            Assert.Equal(8, WorldManager.WorldConfig.AutoScannerDifficulty);
            this._Game.Tap(100, 447);
            Assert.Equal(Cache.Screen.Menu, Cache.CurrentScreen);
            // Reloads config, since the acquire tap changed static difficulties that later tests
            // would see.
            WorldManager.LoadGameConfig();
        }
    }
}
