/*
 * Exercises the scanner and bomb tools from the avatar's action menu: tile scanning, warmth, map
 * markers, the password and wire cutting. The helpers chain: StartDefusing plays the map, then
 * ScanTile opens the menu through OpenInventory to scan the bomb's tile. StartDefusing then
 * answers the password through standard input, which Guide reads with Console.ReadLine. Held
 * presses are fed to the touch panel directly with fixed ids, because Tap releases after two
 * frames.
 */
namespace OperationSneakPeek.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Levels;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input.Touch;
    using Stubs;
    using Util;
    using Util.Classes;
    using Util.Helpers;
    using World;
    using Xunit;

    [Collection("Game")]
    public class ScannerTests
    {
        private readonly GameFixture _Game;

        public ScannerTests(GameFixture game)
        {
            this._Game = game;
        }

        private void TapCentre(Rectangle rectangle)
        {
            this._Game.Tap(rectangle.Center.X, rectangle.Center.Y);
        }

        private void OpenInventory()
        {
            // Double-tapping the centre of the avatar's 30 by 60 box opens its action menu.
            this._Game.DoubleTap((int)Cache.Avatar.CurrentPosition.X + 15, (int)Cache.Avatar.CurrentPosition.Y + 30);
            Assert.True(WorldManager.IsAvatarActionMenuOpen);
        }

        private World.Classes.ScannerNode ScannerNodeAt(int x, int y)
        {
            // Nodes are found by the top-left corner of their rectangle, and exactly one must
            // match.
            return ScannerManager.ScannerNodes.Single(n => n.Rectangle.X == x && n.Rectangle.Y == y);
        }

        /// <summary>
        /// Opens the scanner, picks the tile at x, y and holds the scan button until it is scanned.
        /// </summary>
        private void ScanTile(int x, int y)
        {
            this.OpenInventory();
            this.TapCentre(WorldManager.BombScanner.Rectangle);
            // Taps the centre of the tile with corner x, y to select it.
            this._Game.Tap(x + 15, y + 30);
            Point button = ScannerManager.ScanButtonRectangle.Center;
            PhoneTouchPanel.Feed(99, TouchLocationState.Pressed, new Vector2(button.X, button.Y));
            // The scan button must be held, so the press stays down for 150 frames; 60 more frames
            // after release let the result show.
            this._Game.Step(150);
            PhoneTouchPanel.Feed(99, TouchLocationState.Released, new Vector2(button.X, button.Y));
            this._Game.Step(60);
        }

        /// <summary>
        /// Finds the bomb with the scanner, answers the password and waits for the shuffled wires.
        /// </summary>
        private BombToDraw StartDefusing()
        {
            this._Game.PlayFirstMapAt(600, 360);
            // 630,360 is the bomb's position in the first cell, so scanning it marks the bomb
            // found.
            this.ScanTile(630, 360);
            BombToDraw bomb = GameFixture.Cell.Bombs.Single();
            Assert.True(bomb.Found);
            this._Game.Step(60);
            // The password dialog reads one line from standard input, so the answer is queued
            // before the tap on the bomb opens it.
            Console.SetIn(new StringReader("spy\n"));
            this._Game.Tap(645, 390);
            Assert.True(WorldManager.IsDefusingBomb);
            Assert.True(this._Game.StepUntil(() => BombHandler.CoverWires && BombHandler.ShuffleDone, 600));
            return bomb;
        }

        private void CutWire(bool defusing)
        {
            // Picks the first wire that is, or is not, the defusing one, and taps its centre.
            BombWire wire = WorldManager.BombInstanceBeingDefused.Wires.First(w => w.DefusingWire == defusing);
            this._Game.Tap((int)(wire.CurrentPosition.X + wire.Width / 2), (int)(wire.CurrentPosition.Y + wire.Height / 2));
        }

        [Fact]
        public void ScanningATileWithALetterUncoversItAndAwardsItsPoints()
        {
            this._Game.PlayFirstMapAt(240, 180);
            this.ScanTile(240, 120);
            Assert.True(this._Game.StepUntil(() => LevelManager.CurrentMap.LettersFound == 1, 300));
            Assert.True(this._Game.StepUntil(() => LevelManager.CurrentMap.Points == 100, 300));
        }

        [Fact]
        public void HoldingTheScanButtonAfterTheTileIsDeselectedStartsNoScan()
        {
            this._Game.PlayFirstMapAt(240, 180);
            this.OpenInventory();
            this.TapCentre(WorldManager.BombScanner.Rectangle);
            // The second tap on the same tile deselects it, so no tile is chosen while the button
            // is held.
            this._Game.Tap(255, 150);
            this._Game.Tap(255, 150);
            Point button = ScannerManager.ScanButtonRectangle.Center;
            PhoneTouchPanel.Feed(98, TouchLocationState.Pressed, new Vector2(button.X, button.Y));
            this._Game.Step(90);
            Assert.False(ScannerManager.IsScanning);
            // Releasing and stepping leaves no touch held into the next test.
            PhoneTouchPanel.Feed(98, TouchLocationState.Released, new Vector2(button.X, button.Y));
            this._Game.Step(5);
        }

        [Fact]
        public void TileWarmthFollowsTheNearestHiddenLetterOrBomb()
        {
            this._Game.PlayFirstMapAt(240, 180);
            this.OpenInventory();
            this.TapCentre(WorldManager.BombScanner.Rectangle);
            Assert.Equal(PublicEnums.NodeWarmth.VeryHot, this.ScannerNodeAt(240, 120).Warmth);
            // Warmth follows nearness: the letter's tile at 240,120 is very hot, and the tile two
            // rows below is cooler.
            Assert.True(this.ScannerNodeAt(240, 240).Warmth < PublicEnums.NodeWarmth.VeryHot);

            // Playing the map again puts the avatar by the bomb, to check the same rule for the
            // bomb's tile.
            this._Game.PlayFirstMapAt(600, 360);
            this.OpenInventory();
            this.TapCentre(WorldManager.BombScanner.Rectangle);
            Assert.Equal(PublicEnums.NodeWarmth.VeryHot, this.ScannerNodeAt(630, 360).Warmth);
            Assert.True(this.ScannerNodeAt(570, 360).Warmth < PublicEnums.NodeWarmth.VeryHot);
        }

        [Fact]
        public void SettingAGreenMarkerOnTheMapTakesOneFromItsCount()
        {
            this._Game.PlayFirstMapAt(240, 180);
            int green = WorldManager.GreenMarkerCount;
            this.OpenInventory();
            this.TapCentre(WorldManager.ScannerMap.Rectangle);
            Assert.True(MapScanner.IsShown);
            // A tap on the shown map opens a context menu. Offsets from its corner then pick the
            // green marker, and near its bottom the entry that closes the map scanner.
            this._Game.Tap(105, 270);
            Assert.True(MapScanner.ShowContextMenu);
            this._Game.Tap(MapScanner.ContextMenuPosition.X + 75, MapScanner.ContextMenuPosition.Y + 90);
            Assert.Equal(green - 1, WorldManager.GreenMarkerCount);
            Assert.Contains(GameFixture.Cell.MarkersToDraw, m => m.Type == PublicEnums.MarkerType.Green);
            this._Game.Tap(105, 270);
            this._Game.Tap(MapScanner.ContextMenuPosition.X + 75, MapScanner.ContextMenuPosition.Bottom - 20);
            Assert.False(MapScanner.IsShown);
        }

        [Fact]
        public void AWrongPasswordCostsAGuessAndTheRightOneInAnyCaseSolvesTheWord()
        {
            this._Game.PlayFirstMapAt(240, 180);
            World.Classes.SecretWord word = LevelManager.CurrentMap.ChosenSecretWord;
            Console.SetIn(new StringReader("wrong\n"));
            word.GuessThePassword();
            Assert.False(word.Solved);
            // One wrong answer leaves two guesses.
            Assert.Equal(2, LevelManager.CurrentMap.WildPasswordGuesses);
            // The answer is trimmed and compared without regard to case, so "  Spy " solves "SPY".
            Console.SetIn(new StringReader("  Spy \n"));
            word.GuessThePassword();
            Assert.True(word.Solved);
        }

        [Fact]
        public void CuttingTheRealWireDefusesTheBombForThePointsOfTheAttemptsLeft()
        {
            BombToDraw bomb = this.StartDefusing();
            int points = LevelManager.CurrentMap.Points;
            this.CutWire(true);
            Assert.True(this._Game.StepUntil(() => LevelManager.CurrentMap.BombDefused, 300));
            Assert.True(bomb.Defused);
            Assert.False(WorldManager.IsDefusingBomb);
            // With no wrong cut, defusing the bomb awards 300 points.
            Assert.True(this._Game.StepUntil(() => LevelManager.CurrentMap.Points == points + 300, 300));
        }

        [Fact]
        public void EveryWrongWireCostsAnAttemptAndTheLastOneEndsTheGame()
        {
            this.StartDefusing();
            this.CutWire(false);
            // A wrong cut takes the attempts from 3 to 2, and tapping the bomb again costs
            // nothing.
            Assert.Equal(2, BombHandler.NumberOfAttempts);
            this._Game.Tap(645, 390);
            Assert.Equal(2, BombHandler.NumberOfAttempts);
            for (int attempts = 1; attempts >= 0; attempts--)
            {
                // Each round waits for a new shuffle to start and then finish before the next
                // wrong cut, which takes the attempts to 1 and then 0.
                Assert.True(this._Game.StepUntil(() => !BombHandler.ShuffleDone, 900));
                Assert.True(this._Game.StepUntil(() => BombHandler.CoverWires && BombHandler.ShuffleDone, 900));
                this.CutWire(false);
                Assert.Equal(attempts, BombHandler.NumberOfAttempts);
            }

            // A wrong cut with no attempts left must end in the game-over screen.
            Assert.True(this._Game.StepUntil(() => Cache.CurrentScreen == Cache.Screen.GameOver, 900));
        }
    }
}
