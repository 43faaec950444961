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
            this._Game.Tap(400, 145);
            Assert.Equal(Cache.Screen.Game, Cache.CurrentScreen);
            Assert.False(WorldManager.PauseON);
            NPC guard = LevelManager.CurrentMap.CurrentMapCell.NPCs.Single();
            int x = guard.CurrentPosX;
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
            this._Game.Tap(100, 200);
            this._Game.Tap(185, 125);
            Assert.True(this._Game.StepUntil(() => Cache.CurrentScreen == Cache.Screen.Game, 60));
            Assert.Equal("map_Harbour", LevelManager.CurrentMap.Name);
        }

        [Fact]
        public void TheEndPortalShowsThePointsAndStarsAndOnlyATapInsideTheBoxEndsTheMap()
        {
            this._Game.PlayFirstMapAt(630, 240);
            this._Game.Tap(750, 270);
            Assert.True(this._Game.StepUntil(() => LevelManager.CurrentMap.CurrentMapCell.ID == "cell2", 100));
            this._Game.PlaceAvatar(630, 240);
            LevelManager.CurrentMap.ChosenSecretWord.Solved = true;
            LevelManager.CurrentMap.BombDefused = true;
            LevelManager.CurrentMap.Points = 800;
            this._Game.Tap(750, 270);
            Assert.True(this._Game.StepUntil(() => MessageBox.ShowMessageBox, 100));
            string text = string.Join(" ", MessageBox.Lines);
            Assert.Contains("1500", text);
            Assert.Contains("stars: 1", text);
            this._Game.Tap(100, 450);
            Assert.True(MessageBox.ShowMessageBox);
            Assert.Equal(Cache.Screen.Game, Cache.CurrentScreen);
            this._Game.Tap(400, 240);
            Assert.Equal(Cache.Screen.Menu, Cache.CurrentScreen);
            Assert.False(MessageBox.IsLastMessageBox);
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
