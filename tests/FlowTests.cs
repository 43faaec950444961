/*
 * Drives the shared game through screen changes with taps and the virtual Back button, then checks
 * the screen, the pause flag and the map state that result. Each test starts through fixture
 * helpers that return to the menu and delete the stored map states. The test that must read stored
 * results back reaches the menu again by taps only. The private helper ends the first map by
 * crossing both cells' portals.
 */
namespace OperationSneakPeek.Tests
{
    using System;
    using System.Linq;
    using Characters;
    using Levels;
    using Stubs;
    using Util;
    using World;
    using Xunit;

    /// <summary>
    /// Tests in the "Game" collection share one GameFixture, and parallel runs are turned off for
    /// the assembly, so these tests run one after another on the same game and its static state.
    /// </summary>
    [Collection("Game")]
    public class FlowTests
    {
        private readonly GameFixture _Game;

        public FlowTests(GameFixture game)
        {
            this._Game = game;
        }

        private void PressBack()
        {
            // PhoneTouchPanel.Update writes the Escape key state onto the virtual Back button each
            // frame, so this press lasts only until the next update; three frames give the game
            // time to see it and open the pause screen.
            PhoneTouchPanel.SetBack(true);
            this._Game.Step(3);
            Assert.Equal(Cache.Screen.Pause, Cache.CurrentScreen);
        }

        [Fact]
        public void BackPausesAndResumeReturnsToAMovingWorld()
        {
            this._Game.PlayFirstMapAt(60, 240);
            this.PressBack();
            Assert.True(WorldManager.PauseON);
            // Play must resume from this tap, so it has to land on the pause screen's resume
            // control.
            this._Game.Tap(400, 145);
            Assert.Equal(Cache.Screen.Game, Cache.CurrentScreen);
            Assert.False(WorldManager.PauseON);
            NPC guard = LevelManager.CurrentMap.CurrentMapCell.NPCs.Single();
            int x = guard.CurrentPosX;
            // Ten frames after resuming, a moved guard shows that the world updates again, not
            // only that the screen changed.
            this._Game.Step(10);
            Assert.NotEqual(x, guard.CurrentPosX);
        }

        [Fact]
        public void QuitReturnsToTheMenuAndTheNextMapChosenIsTheOneTapped()
        {
            this._Game.PlayFirstMapAt(60, 240);
            this.PressBack();
            this._Game.Tap(400, 320);
            Assert.Equal(Cache.Screen.Menu, Cache.CurrentScreen);
            // Play, then the second selector tile: the map loaded must be that one, not the map
            // played just before.
            this._Game.Tap(100, 200);
            this._Game.Tap(185, 125);
            Assert.True(this._Game.StepUntil(() => Cache.CurrentScreen == Cache.Screen.Game, 60));
            Assert.Equal("map_Harbour", LevelManager.CurrentMap.Name);
        }

        [Fact]
        public void TheEndPortalShowsThePointsAndStarsAndOnlyATapInsideTheBoxEndsTheMap()
        {
            this._Game.PlayFirstMapAt(630, 240);
            // Starting from 800, ending the map with both tasks done brings it to 1500, the figure
            // the box must show.
            LevelManager.CurrentMap.Points = 800;
            string text = this.EndTheFirstMapWithWordSolvedAndBombDefused();
            Assert.Contains("1500", text);
            Assert.Contains("stars: 1", text);
            // A tap below the box must leave it open and play going; only the tap at the centre
            // returns to the menu.
            this._Game.Tap(100, 450);
            Assert.True(MessageBox.ShowMessageBox);
            Assert.Equal(Cache.Screen.Game, Cache.CurrentScreen);
            this._Game.Tap(400, 240);
            Assert.Equal(Cache.Screen.Menu, Cache.CurrentScreen);
            Assert.False(MessageBox.IsLastMessageBox);
        }

        /// <summary>
        /// From the first cell of the first map, crosses to the second and enters its end portal
        /// with the word solved and the bomb defused; returns the text of the box shown.
        /// </summary>
        private string EndTheFirstMapWithWordSolvedAndBombDefused()
        {
            this._Game.PlaceAvatar(630, 240);
            this._Game.Tap(750, 270);
            Assert.True(this._Game.StepUntil(() => LevelManager.CurrentMap.CurrentMapCell.ID == "cell2", 100));
            this._Game.PlaceAvatar(630, 240);
            // Word and bomb are marked done directly, so only the end portal's handling is
            // exercised.
            LevelManager.CurrentMap.ChosenSecretWord.Solved = true;
            LevelManager.CurrentMap.BombDefused = true;
            this._Game.Tap(750, 270);
            Assert.True(this._Game.StepUntil(() => MessageBox.ShowMessageBox, 100));
            // The lines are joined so that one Contains call searches all of them.
            return string.Join(" ", MessageBox.Lines);
        }

        [Fact]
        public void PointsStarsAndAwardsOfAMapAreKeptForItsNextVisit()
        {
            this._Game.PlayFirstMapAt(630, 240);
            LevelManager.CurrentMap.Points = 800;
            this.EndTheFirstMapWithWordSolvedAndBombDefused();
            this._Game.Tap(400, 240);
            Assert.Equal(Cache.Screen.Menu, Cache.CurrentScreen);
            MapInfo first = LevelManager.GetMapInfoByID("map_LosAlbatros");
            Assert.Equal(1500, first.Points);
            Assert.Equal(1, first.Stars);
            Assert.Equal(0, LevelManager.GetMapInfoByID("map_Harbour").Points);
            Assert.Equal(0, LevelManager.GetMapInfoByID("map_Harbour").Stars);

            // The map is opened again by taps rather than PlayMap. PlayMap goes through ToMenu,
            // which deletes the stored map states this part must read back.
            this._Game.Tap(100, 200);
            this._Game.Tap(105, 125);
            Assert.True(this._Game.StepUntil(() => MessageBox.ShowMessageBox, 60));
            this._Game.Tap(400, 240);
            Assert.Equal(1500, LevelManager.CurrentMap.Points);
            Assert.True(LevelManager.CurrentMap.StarsAwardedForBombDefused);
            Assert.True(LevelManager.CurrentMap.StarsAwardedForSolvingSecretWord);
            string text = this.EndTheFirstMapWithWordSolvedAndBombDefused();
            // A second end must not award anything again: the box says "Come back" and the points
            // stay at 1500.
            Assert.Contains("Come back", text);
            Assert.Equal(1500, LevelManager.CurrentMap.Points);
        }

        [Fact]
        public void ALoggedErrorShowsTheErrorScreenAndCloseReturns()
        {
            this._Game.ToMenu();
            ErrorLogging.LogError(new InvalidOperationException("test error"));
            this._Game.Step(2);
            Assert.Equal(Cache.Screen.Error, Cache.CurrentScreen);
            this._Game.Tap(375, 440);
            Assert.Equal(Cache.Screen.Menu, Cache.CurrentScreen);
        }
    }
}
