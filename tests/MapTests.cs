/*
 * Checks that choosing a tile in the selector loads that map, and that a tile needing stars is
 * refused. Also checks that the first map's cells, obstacles, items, bomb, guard, secret word and
 * portals load with the counts, IDs and positions its data gives.
 */
namespace OperationSneakPeek.Tests
{
    using System.Linq;
    using Levels;
    using Microsoft.Xna.Framework;
    using Util;
    using Xunit;

    [Collection("Game")]
    public class MapTests
    {
        private readonly GameFixture _Game;

        public MapTests(GameFixture game)
        {
            this._Game = game;
        }

        [Fact]
        public void ChoosingTheSecondMapPlaysItsFirstCell()
        {
            // The tile at x 185 gives the harbour map, starting in its dock cell with the avatar
            // at 60,240.
            this._Game.PlayMap(185);
            Assert.Equal("map_Harbour", LevelManager.CurrentMap.Name);
            Assert.Equal("dock", LevelManager.CurrentMap.CurrentMapCell.ID);
            Assert.Equal(new Vector2(60, 240), Cache.Avatar.CurrentPosition);
        }

        [Fact]
        public void TheSelectorShowsOneTileAMapAndALockedMapIsNotChosen()
        {
            this._Game.ToMenu();
            this._Game.Tap(100, 200);
            // Extra frames let the selector build its tiles before they are counted.
            this._Game.Step(5);
            Assert.Equal(2, Screens.MapSelector.MapSelectorItems.Count);
            // Needing a star locks the second tile, so tapping it must leave the selector showing.
            LevelManager.GetMapInfoByID("map_Harbour").StarsNeededToUnlock = 1;
            this._Game.Step(2);
            this._Game.Tap(185, 125);
            Assert.Equal(Cache.Screen.MapSelector, Cache.CurrentScreen);
        }

        [Fact]
        public void TheFirstMapLoadsBothCellsAsTheFilesDescribe()
        {
            this._Game.PlayMap(105);
            Map map = LevelManager.CurrentMap;
            Assert.Equal("map_LosAlbatros", map.Name);
            Assert.Equal(new[] { "cell1", "cell2" }, map.MapCells.Select(c => c.ID));
            MapCell cell1 = map.MapCells[0];
            Assert.Equal(new[] { "rock", "crate", "pond", "landmine", "barrel" }, cell1.Obstacles.Select(o => o.ObstacleID));
            Assert.True(cell1.Obstacles.All(o => o.Dimensions != null));
            // The map makes seven obstacles available, while the first cell places five of them.
            Assert.Equal(7, map.AvailableObstacles.Count);
            Assert.Equal(new[] { "stone", "hammer" }, cell1.CollectableItems.Select(i => i.ItemID));
            // The stone's two events carry two and one parameters, in that order.
            Assert.Equal(new[] { 2, 1 }, LevelManager.GetItemByName("stone").Event.Select(e => e.Parameters.Count));
            Assert.Equal("bomb1", cell1.Bombs.Single().BombID);
            Assert.Equal(new Vector2(630, 360), cell1.Bombs[0].Position);
            Assert.Equal("guard", map.NPCs.Single().ID);
            Assert.Equal(2, cell1.MovePatterns.Count);
            Assert.Equal("SPY", map.ChosenSecretWord.Word);
            // The word's three letters are placed two in the first cell and one in the second.
            Assert.Equal(new[] { "cell1", "cell1", "cell2" }, map.LetterPlacements.Select(l => l.MapCellID));
            Assert.Equal("cell2", cell1.Portals.Single().NextCell);
            Assert.True(map.MapCells[1].Portals.Single().IsEnd);
            Assert.NotEqual(Cache.Screen.Error, Cache.CurrentScreen);
        }
    }
}
