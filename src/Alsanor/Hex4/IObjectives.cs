/*
 * Tracks objective progress in a round. It keeps counts per color, per item type and per companion
 * skill, a float amount per type, and one-move-clear counts. It also keeps two maps of entities in
 * flight, keyed by their ulong id and holding the color or type with a condition index. Add
 * methods raise the counts, and Get methods read them back. The flying maps are filled by
 * AddColorFlying and AddTypeFlying and emptied by RemoveConditionFlying. GetDisplayColorNum and
 * GetDisplayTypeNum both take a target condition number.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IObjectives
	{
		/// <summary>
		/// Both flying maps are read-only properties, so entries change only through the flying
		/// methods further down.
		/// </summary>
		IDictionary<ulong, ColorTypeAndConditionIndex> ColorsFlying { get; }
		IDictionary<ulong, ColorTypeAndConditionIndex> TypesFlying { get; }

		IDictionary<ColorId, int> colors { get; }
		IDictionary<ItemTypeId, int> types { get; }

		/// <summary>
		/// num defaults to 1 for AddType, AddSkill and AddColor, but to 0f for AddTypeFloat.
		/// </summary>
		void AddType(ItemTypeId type, int num = 1);
		void AddTypeFloat(ItemTypeId type, float num = 0f);
		void AddSkill(CompanionTypeId skillType, int num = 1);
		float GetTypeFloat(ItemTypeId type);
		int GetTypeCount(ItemTypeId type);
		int GetTypeBaseCount(ItemTypeId typeID);


		void AddColor(ColorId color, int num = 1);
		int GetColorCount(ColorId color);
		/// <summary>
		/// This overload takes a list of colors instead of a single ColorId.
		/// </summary>
		int GetColorCount(IList<ColorId> colors);


		int GetSkillCount(CompanionTypeId skillType);
		int GetTotalSkillCount();

		int GetOMCTypeCount(ItemTypeId type);
		int GetOMCColorCount(ColorId color);
		/// <summary>
		/// CountOneMoveClear takes no arguments. The per-type and per-color one-move-clear counts
		/// are read through GetOMCTypeCount and GetOMCColorCount.
		/// </summary>
		void CountOneMoveClear();

		int GetMoveCoutOfItemType(List<ItemTypeId> typeIds, int count);

		/// <summary>
		/// The add and remove methods for in-flight entries each return a bool.
		/// </summary>
		bool AddColorFlying(ulong entityId, int conditionIndex, ColorId color);
		int GetDisplayColorNum(IList<ColorId> colors, int targetConditionNum);
		bool AddTypeFlying(ulong entityId, int conditionIndex, ItemTypeId type);
		int GetDisplayTypeNum(ItemTypeId type, int targetConditionNum);
		bool RemoveConditionFlying(ulong entityId);
	}
}
