/*
 * Maps level ids to treasure box ids through two static tables. It also ranks a box within its
 * level's three ids, where earlier positions rank higher: the first is TREASURE_BOX_GOLD and the
 * last TREASURE_BOX_BRONZE.
 */
using System.Collections.Generic;
using Alsanor.Hex4;

public class TreasureBoxConstants
{
	public TreasureBoxConstants ()
	{
	}

	public const int TREASURE_BOX_BRONZE = 0;
	public const int TREASURE_BOX_SILBER = 1;
	public const int TREASURE_BOX_GOLD = 2;

	public static Dictionary<int, int[]> treasureBoxMap = new Dictionary<int, int[]> {
		{3000, new int[] {2,3,4}},
		{3004, new int[] {17,18,19}},
		{3003, new int[] {13,14,15}},
		{3002, new int[] {9,10,11}},
		{3001, new int[] {6,7,8}},
		{3005, new int[] {21,22,23}}
	};

	public static Dictionary<int, int> baseTreasureBoxMap = new Dictionary<int, int>()
	{
		{3000, 1},
		{3004, 16},
		{3003, 12},
		{3002, 9},
		{3001, 5},
		{3005, 20}
	};

	public static ItemTypeId[] treasureItemTypeID = {ItemTypeId.TreasureBoxDrop3, ItemTypeId.TreasureBoxDrop2, ItemTypeId.TreasureBoxDrop1};

	/// <summary>
	/// An unknown level returns 0, because TryGetValue leaves the out value at its default.
	/// </summary>
	public static int GetBaseBoxID(int levelId)
	{
		int boxID =0;
		baseTreasureBoxMap.TryGetValue (levelId, out boxID);
		return boxID;
	}

	public static int GetBoxID(int leveId, int index)
	{
		int[] boxIds = null;
		treasureBoxMap.TryGetValue(leveId, out boxIds);
		if(boxIds == null)
		{
			UnityEngine.Debug.LogError("GetBoxID Error ----- No level id " + leveId);
			return 0;
		}
		// The index must be 0 to 2; anything else throws for the three-element arrays.
		return boxIds[index];
	}

	public static int GetBoxIDType(int levelId, int boxId)
	{
		int[] boxIds = null;
		treasureBoxMap.TryGetValue(levelId, out boxIds);
		if(boxIds == null)
		{
			UnityEngine.Debug.LogError("GetBoxIDType Error ----- No level id " + levelId);
			return TREASURE_BOX_GOLD;
		}

		int levelIndex = TREASURE_BOX_GOLD;
		for (int i = 0; i < boxIds.Length; i++) {
			if (boxIds[i] == boxId)
			{
				// Example: for level 3001, box 7 is found at i 1, giving 1, TREASURE_BOX_SILBER; a
				// box not in the list stays gold.
				levelIndex = TREASURE_BOX_GOLD - i;
				break;
			}
		}
		return levelIndex;
	}
}
