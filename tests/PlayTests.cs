/*
 * Plays the first map from set avatar positions and checks movement and its effects: routing round
 * the rock, lying and diving, the portal, item pick-up and use, the landmine, and the guard's
 * attacks and distraction. Avatar positions are the top-left corners of a 30 by 60 box, as the
 * overlap check in the first test uses. Waits go through StepUntil with a frame limit, so a broken
 * behaviour fails rather than hangs.
 */
namespace OperationSneakPeek.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using Characters;
    using Levels;
    using Microsoft.Xna.Framework;
    using Util;
    using Util.Classes;
    using Util.Helpers;
    using World;
    using Xunit;

    [Collection("Game")]
    public class PlayTests
    {
        private readonly GameFixture _Game;

        public PlayTests(GameFixture game)
        {
            this._Game = game;
        }

        /// <summary>
        /// A used obstacle changes its ID to the base ID plus "Open" or "Exploded", so all three
        /// forms are accepted. Single fails unless the current cell holds exactly one match.
        /// </summary>
        private static ObstacleToDraw Obstacle(string id)
        {
            return GameFixture.Cell.Obstacles.Single(o => o.ObstacleID == id || o.ObstacleID == id + "Open" || o.ObstacleID == id + "Exploded");
        }

        [Fact]
        public void ATapSendsTheAvatarAroundTheObstacleToTheTarget()
        {
            this._Game.PlayFirstMapAt(60, 240);
            Rectangle rock = new Rectangle(300, 240, 60, 60);
            this._Game.Tap(400, 260);
            bool crossedRock = false;
            Assert.True(this._Game.StepUntil(() =>
            {
                // The avatar's 30 by 60 box is tested against the rock on every frame, and |=
                // remembers any single overlap.
                crossedRock |= rock.Intersects(new Rectangle((int)Cache.Avatar.CurrentPosition.X, (int)Cache.Avatar.CurrentPosition.Y, 30, 60));
                // The tap 400,260 lies in the tile with corner 390,240 (13 times 30, 4 times 60),
                // where the walk must stop.
                return Cache.Avatar.CurrentPosition == new Vector2(390, 240);
            }, 500));
            Assert.False(crossedRock);

            this._Game.PlaceAvatar(30, 300);
            this._Game.Tap(615, 210);
            // The route from 30,300 to this tap must hold 22 move points once the tap's frames
            // have run.
            Assert.Equal(22, Cache.Avatar.MovePoints.Count);
        }

        [Fact]
        public void ALyingAvatarCrawlsTheWayThePathTurns()
        {
            this._Game.PlayFirstMapAt(60, 240);
            // Both the posture and the animation state are set, so the avatar starts as if it had
            // lain down.
            Cache.Avatar.SetState(PublicEnums.AvatarPosition.Lay);
            Cache.Avatar.SetState(Avatar.States.LayDown);
            this._Game.Tap(135, 270);
            Assert.True(this._Game.StepUntil(() => Cache.Avatar.CurrentPosition == new Vector2(120, 240), 100));
        }

        [Fact]
        public void CrossingThePortalMakesTheSecondCellCurrent()
        {
            this._Game.PlayFirstMapAt(630, 240);
            this._Game.Tap(750, 270);
            Assert.True(this._Game.StepUntil(() => GameFixture.Cell.ID == "cell2", 200));
            // A few frames after the switch, the avatar must stand at the second cell's entry,
            // 60,240.
            this._Game.Step(3);
            Assert.Equal(new Vector2(60, 240), Cache.Avatar.CurrentPosition);
            Assert.NotEqual(Cache.Screen.Error, Cache.CurrentScreen);
        }

        [Fact]
        public void WalkingOverTheItemPutsItInTheInventory()
        {
            this._Game.PlayFirstMapAt(60, 240);
            this._Game.Tap(195, 260);
            Assert.True(this._Game.StepUntil(() => WorldManager.Inventory.Any(i => i.ID == "stone"), 200));
        }

        [Fact]
        public void TheGuardPatrolsAndAttacksAnAvatarInItsFieldOfViewUntilItLeaves()
        {
            // The avatar starts out of the guard's sight so the patrol can be checked first;
            // 690,60 then puts it where the guard attacks.
            this._Game.PlayFirstMapAt(690, 120);
            NPC guard = GameFixture.Cell.NPCs.Single();
            int startX = guard.CurrentPosX;
            this._Game.Step(10);
            Assert.NotEqual(startX, guard.CurrentPosX);
            this._Game.PlaceAvatar(690, 60);
            Assert.True(this._Game.StepUntil(() => Cache.Avatar.Health < 100, 600));
            Assert.True(WorldManager.IsHeatActive);
            // Walking away must end the heat. Health must then stay fixed for 90 frames, which
            // shows the attacks stopped.
            this._Game.Tap(705, 450);
            Assert.True(this._Game.StepUntil(() => !WorldManager.IsHeatActive, 200));
            int health = Cache.Avatar.Health;
            this._Game.Step(90);
            Assert.Equal(health, Cache.Avatar.Health);
        }

        [Fact]
        public void HealthAtZeroShowsGameOverAndATapReturnsToTheMenu()
        {
            this._Game.PlayFirstMapAt(690, 60);
            Cache.Avatar.Health = 10;
            Assert.True(this._Game.StepUntil(() => Cache.CurrentScreen == Cache.Screen.GameOver, 600));
            this._Game.Tap(400, 240);
            Assert.Equal(Cache.Screen.Menu, Cache.CurrentScreen);
        }

        [Fact]
        public void AnAvatarBehindTheShieldIsNotAttacked()
        {
            this._Game.PlayFirstMapAt(750, 60);
            // At 750,60 the shield blocks the guard, so 400 frames must pass with full health and
            // no heat.
            this._Game.Step(400);
            Assert.Equal(100, Cache.Avatar.Health);
            Assert.False(WorldManager.IsHeatActive);
        }

        [Fact]
        public void WaterMakesTheAvatarDive()
        {
            this._Game.PlayFirstMapAt(60, 360);
            this._Game.Tap(165, 390);
            Assert.True(this._Game.StepUntil(() => Cache.Avatar.Position == PublicEnums.AvatarPosition.Dive, 100));
            // The avatar walks right from x 60 into the water, so it dives facing right.
            Assert.Equal(Avatar.States.DiveRight, Cache.Avatar.CurrentState);
        }

        [Fact]
        public void TheLandmineHurtsTheAvatarAndExplodes()
        {
            this._Game.PlayFirstMapAt(480, 420);
            this._Game.Tap(555, 450);
            // Health is compared with exactly 80: the mine takes 20 from the full 100.
            Assert.True(this._Game.StepUntil(() => Cache.Avatar.Health == 80, 100));
            Assert.Equal("landmineExploded", Obstacle("landmine").ObstacleID);
            Assert.True(Obstacle("landmine").Walkable);
        }

        [Fact]
        public void TheCarriedItemUsedThroughTheToolIconChangesTheObstacle()
        {
            this._Game.PlayFirstMapAt(120, 60);
            this._Game.Tap(135, 150);
            Assert.True(this._Game.StepUntil(() => WorldManager.Inventory.Any(i => i.ID == "hammer"), 100));
            // The reference is kept because using the hammer changes this object's ID in place.
            ObstacleToDraw crate = Obstacle("crate");
            this._Game.Tap(475, 395);
            // Tapping the crate's tool icon from afar must change nothing.
            Assert.Equal("crate", crate.ObstacleID);
            this._Game.PlaceAvatar(510, 360);
            // Two frames next to the crate let the game activate its tool icon.
            this._Game.Step(2);
            Assert.True(crate.ToolIcon.IsActive);
            this._Game.Tap(475, 395);
            Assert.Equal("crateOpen", crate.ObstacleID);
            Assert.True(crate.Walkable);
            Assert.DoesNotContain(WorldManager.Inventory, i => i.ID == "hammer");
        }

        [Fact]
        public void AThrownItemLandingByTheGuardDistractsIt()
        {
            this._Game.PlayFirstMapAt(150, 240);
            this._Game.Tap(195, 260);
            Assert.True(this._Game.StepUntil(() => WorldManager.Inventory.Any(i => i.ID == "stone") && !Cache.Avatar.IsMoving, 100));
            NPC guard = GameFixture.Cell.NPCs.Single();
            this._Game.PlaceAvatar(540, 240);
            // The throw waits until the patrol brings the guard to x 500, so its landing point is
            // known.
            Assert.True(this._Game.StepUntil(() => guard.CurrentPosX == 500, 400));
            // Double-tapping the avatar's box centre (540+15, 240+30) opens the action menu. The
            // next taps pick the first inventory slot and aim at the guard's current column.
            this._Game.DoubleTap(555, 270);
            Assert.True(WorldManager.IsAvatarActionMenuOpen);
            Vector2 slot = WorldManager.InventorySlots[0].Position;
            this._Game.Tap((int)slot.X + 40, (int)slot.Y + 30);
            this._Game.Tap(555, 190);
            this._Game.Tap(guard.CurrentPosX + 15, 105);
            Assert.True(this._Game.StepUntil(() => guard.IsDistracting, 100));
            // A distracted guard must stop the move pattern it was following.
            Assert.False(guard.MovePatterns[guard.MovePatternCt].IsMoving);
        }

        [Fact]
        public void AnItemLandingUpAndRightOfTheGuardTurnsItThatWay()
        {
            this._Game.PlayFirstMapAt(60, 240);
            NPC guard = GameFixture.Cell.NPCs.Single();
            // Throwing state is set by hand, with a reach over the whole 800 by 480 screen, so
            // Distract runs without the menus.
            WorldManager.DrawThrowFieldOfReachFlag = true;
            WorldManager.FieldOfThrowReachRect = new Rectangle(0, 0, 800, 480);
            WorldManager.NPCToDistract = new List<NPC>();
            guard.PrepareDistractionControl();
            WorldManager.ThrownItem = LevelManager.GetItemByName("stone");
            // The item lands 31 right of and 40 above the guard, which must turn it to move up and
            // right.
            WorldManager.ThrowPosition = new Vector2(guard.CurrentPosX + 31, guard.CurrentPosY - 40);
            guard.Distract();
            Assert.Equal(PublicEnums.NPCMoveDirection.CrossUpRight, guard.MovePatterns[guard.MovePatternCt].MoveDirection);
            // The shared game keeps this state, so throwing mode is left before the next test.
            WorldManager.ExitThrowingMode();
        }
    }
}
