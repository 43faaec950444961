/*
 * Holds the game's tunable settings and fills in defaults. The constructor sets fixed values for
 * titles, sizes, timings, scanner, marker and scoring settings. InitProperties is then called to
 * work out values that depend on those defaults and to seed the static ScannerManager energy and
 * battery state. Because InitProperties scales some fields in place, it expects the base values to
 * be final before it runs, and it should run only once.
 */
using System.Collections.Generic;

using Levels;

namespace World
{
	public class WorldConfig
	{
		//main window objects
		public string GameTitle;
		public List<MapInfo> Maps;

		//level objects
		public List<npcPlacement> NpcPlacement;
		/// <summary>
		/// The constructor leaves these four placement lists null; only Maps and NpcPlacement get
		/// empty lists.
		/// </summary>
		public List<ObstaclePlacement> ObstaclePlacement;
		public List<ItemPlacement> ItemPlacement;
		public List<BombPlacement> BombPlacement;
		public List<TexturePlacement> TexturePlacement;

		//score frame objects
		public int PointsNeededFor1Star;
		public int PointsNeededFor2Stars;
		public int PointsNeededFor3Stars;
		
		//breath takeaway objects
		public int BreathTakeawayValue;
		public int BreathTakeawayTime;

		//map and entities objects
		public int CheckpointWidth;
		public int CheckpointHeight;
		public int MapSelectorFrameWidth;
		public int MapSelectorFrameHeight;
		public int MapSelectorTitleFrameHeight;
		public int MapSelectorStatisticsFrameHeight;
		public int BombDefusingCancelButtonWidth;
		public int BombDefusingCancelButtonHeight;
		public int NodeWidth;
		public int NodeHeight;
		public int PortalWidth;
		public int PortalHeight;
		public int AvatarWidth;
		public int AvatarHeight;
		public int AvatarWalkSpeed;
		public int AvatarHealth;

		//inventory slot objects
		public int InventorySlotWidth;
		public int InventorySlotHeight;
		public int InventorySlotNameFrameHeight;
		public int InventorySlotCountFrameHeight;
		public int SecretWordInventorySlotHeight;
		public int SecretWordInventoryFontSize;

		//bomb uncover objects
		public double BombScannerTimeElapsing;
		public double TimeToUncoverNextNode;
		public double TimeOffsetToPhase2;
		public double BombUncoverAnimationTime;
		public int UncoverEnergyCost;

		//energy bar objects
		public int EnergyBarHeight;
		public int EnergyBarWidth;

		//red marker objects
		public double RedPointerFlashTimeON;
		public double RedPointerFlashTimeOFF;

		//scanner manager objects
	    public int ScannerDifficulty;
        public int AutoScannerDifficulty;

	   //letter uncover objects
        public double LetterUncoverAnimationTime;
        public string LetterFontFace;

        //scanner manager objects
        public int DefaultEnergyValue;

		//red marker objects
		public float NodeVeryColdValue;
		public float NodeColdValue;
		public float NodeWarmValue;
		public float NodeHotValue;
		public float NodeVeryHotValue;

		//auto scanner objects
		public int AutoScannerBatteryRefillTime;
		public int RefillValue;
		public int BatteryUsageStep;
		public int TakeAwayValue;
		public int BatteryBarWidth;

		//marker objects
		public int MarkerWidth;
		public int MarkerHeight;

		//scanner map context menu objects
		public int ScannerMapContextMenuWidth;
		public int ScannerMapContextMenuHeight;
		public int ScannerMapContextMenuButtonWidth;
		public int ScannerMapContextMenuButtonHeight;

		//marker manager
		public int DefaultRedMarkerCount;
		public int DefaultOrangeMarkerCount;
		public int DefaultGreenMarkerCount;

		/// <summary>
		/// Sets the starting defaults. If any assignment throws, the error is logged and the rest
		/// of the fields keep their type defaults, so the object can be partly filled.
		/// </summary>
		public WorldConfig()
		{
			try
			{
				GameTitle = "Operation Sneak Peek";
				Maps = new List<MapInfo>();
				NpcPlacement = new List<npcPlacement>();

				BreathTakeawayTime = 500;
				BreathTakeawayValue = 5;

				InventorySlotHeight = 60;
				InventorySlotWidth = 95;
				InventorySlotCountFrameHeight = 45;
				InventorySlotNameFrameHeight = 45;

				BombScannerTimeElapsing = 500;
				TimeToUncoverNextNode = 1000;
				TimeOffsetToPhase2 = 150;
				BombUncoverAnimationTime = 250;
				UncoverEnergyCost = 10;

				EnergyBarHeight = 25;

                RedPointerFlashTimeON = 1500;
                RedPointerFlashTimeOFF = 500;

				AvatarHeight = 60;
				AvatarWidth = 30;
				AvatarWalkSpeed = 2;

				MapSelectorFrameWidth = 150;
				MapSelectorFrameHeight = 150;
				MapSelectorTitleFrameHeight = 35;
				MapSelectorStatisticsFrameHeight = 50;

				// The checkpoint is a small 5 by 5 box, far smaller than a 30 by 60 node.
				CheckpointHeight = 5;
				CheckpointWidth = 5;

				NodeWidth = 30;
				NodeHeight = 60;

				MarkerWidth = 15;
				MarkerHeight = 15;

			    DefaultRedMarkerCount = 35;
			    DefaultGreenMarkerCount = 35;
			    DefaultOrangeMarkerCount = 35;

				// The warmth thresholds fall steadily from very cold (1900) to very hot (850), so
				// a smaller value maps to a hotter band.
				NodeVeryColdValue = 1900.0f;
				NodeColdValue = 1650.0f;
				NodeWarmValue = 1300.0f;
				NodeHotValue = 1100.0f;
				NodeVeryHotValue = 850.0f;

				ScannerDifficulty = 4;
				AutoScannerDifficulty = 4;

				AutoScannerBatteryRefillTime = 3000;
				RefillValue = 10;
				BatteryUsageStep = 3;
				TakeAwayValue = 10;
				BatteryBarWidth = 10;

				BombDefusingCancelButtonWidth = 100;
				BombDefusingCancelButtonHeight = 70;

				AvatarHealth = 100;
				DefaultEnergyValue = 100;

				PointsNeededFor1Star = 1000;
				PointsNeededFor2Stars = 2000;
				PointsNeededFor3Stars = 3000;

				LetterFontFace = "AwardPointsFont";
				LetterUncoverAnimationTime = 250;
			}
		    catch (System.Exception ex)
		    {
				Util.ErrorLogging.LogError(ex);
		    }
		}

		public void InitProperties()
		{
			try
			{
				// With the defaults, the portal is 30 * 3 = 90 wide and 60 * 2 = 120 high. It is
				// derived here, not in the constructor, so a changed avatar size carries through
				// to the portal.
				PortalWidth = AvatarWidth * 3;
				PortalHeight = AvatarHeight * 2;

			    // Writes into ScannerManager's static state. The energy estimate starts equal to
			    // the real energy (100 by default), and the battery starts full at 100.
			    ScannerManager.Energy = DefaultEnergyValue;
				ScannerManager.EnergyEstimate = ScannerManager.Energy;
				ScannerManager.BatteryLevel = 100;

				// These values are multiplied in place, so before this call they count nodes and
				// afterwards they hold pixels. The constructor never sets them, so unless they are
				// assigned first they stay 0. A second call would scale them again, for example 2
				// * 30 = 60 and then 60 * 30 = 1800.
				ScannerMapContextMenuButtonWidth *= NodeWidth;
				ScannerMapContextMenuButtonHeight *= NodeHeight;

				// The menu's total size is scaled the same way, so menus and buttons stay aligned
				// to the node grid.
				ScannerMapContextMenuWidth *= NodeWidth;
				ScannerMapContextMenuHeight *= NodeHeight;
			}
			catch (System.Exception ex)
			{
				Util.ErrorLogging.LogError(ex);
			}
		}
	}
}
