/*
 * Holds the values shown in a level editor settings panel as plain properties, and exposes the
 * most recently awoken instance through a static Instance. Enabling the panel recreates the icon
 * lists and companion names, then raises an init event so other code can fill the panel through
 * the Add methods and plain setters; the Get methods read the amounts back by position. Disabling
 * the panel empties the lists and clears the clone flag, companion choice and oldLevelNum. Two
 * more public methods only raise events asking for mastery and objective values to be calculated
 * elsewhere.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	/// <summary>
	/// A name and number pair used by every icon list below; the name is a color or type id turned
	/// into a string.
	/// </summary>
	public class LevelSettingsIcon
	{
		public string _itemType;		
		public int _amount;

		public LevelSettingsIcon(string type, int amount)
		{
			_itemType = type;
			_amount = amount;
		}
	}

	public class LevelSettingsView_UGUI : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake; with several panels the one that woke last wins, and nothing here clears
		/// it when that panel is destroyed.
		/// </summary>
		private static LevelSettingsView_UGUI _instnace = null;
		public static LevelSettingsView_UGUI Instance{
			get{ return _instnace;}
		}

        /// <summary>
        /// Emptied by Reset; nothing else here reads or writes it.
        /// </summary>
        public string oldLevelNum = string.Empty;

		void Awake()
		{
			_instnace = this;
		}

		//
		// Properties
		//

		public string __levelName { get; set; }
        public string __levelNum { get; set; }
        public bool __shouldClone { get; set; }

		public string[] __companionSelectionList { get; set; }
		public int __companionSelectedIndex{ get; set; }
		
		public string[] __bossSelectionList { get; set; }
        public int __bossSelectedIndex{ get; set; }

        public string[] __availableSpawningSetNames { get; set; }
		public int __spawningSetIndex{ get; set; }
		public int __moves{ get; set; }
		public int __companionCharge{ get; set; }

        public int __energyCosts { get; set; }

		public int __acsMIN{ get; set; }
		public int __acsMAX{ get; set; }
		public int __climberAmount{ get; set; }
		public bool __roundBomb{ get; set; }
        public bool __lineBomb { get; set; }
        public bool __doubleRoundbomb { get; set; }
        public bool __TriRoundbomb { get; set; }
        public bool __merging{ get; set; }

        public int[] __mastery{ get; set; }

        public bool __combineObjectives{ get; set; }
        public int __minScore{ get; set; }

        public bool movesOver{ get; set; }
		
		public List<LevelSettingsIcon> __objectivesColors { get; set; }
		public List<LevelSettingsIcon> __objectivesItems { get; set; }
		public List<LevelSettingsIcon> __colorOrderItems { get; set; }
		public List<LevelSettingsIcon> __dirtSpawnRatioItems { get; set; }

		public List<LevelSettingsIcon> __minSpawnRationItems { get; set; }
		public List<LevelSettingsIcon> __maxSpawnRationItems { get; set; }

		public List<LevelSettingsIcon> __totalMinSpawnItems { get; set; }
		public List<LevelSettingsIcon> __totalMaxSpawnItems { get; set; }

		//
		// SETTERS and GETTERS
		//
		public string title
		{
			get { return __levelName; }
			set { __levelName = value; }
		}

		/// <summary>
		/// These wrappers are aliases of the double-underscore properties, so writing either name
		/// changes the same value.
		/// </summary>
		public int minScore
		{
			get { return __minScore; }
			set { __minScore = value; }
		}

		public string levelNum
		{
			get { return __levelNum; }
			set { __levelNum = value; }
		}

		public int selectedCompanion
		{
			get { return __companionSelectedIndex; }
			set { __companionSelectedIndex = value; }
		}

		public int companionCharge
		{
			get { return __companionCharge; }
			set { __companionCharge = value; }
		}

		public int moves
		{
			get { return __moves; }
			set { __moves = value; }
		}

		public int acsMin
		{
			get { return __acsMIN; }
			set { __acsMIN = value; }
		}

		public int acsMax
		{
			get { return __acsMAX; }
			set { __acsMAX = value; }
		}

		public int amountClimbers
		{
			get { return __climberAmount; }
			set { __climberAmount = value; }
		}

		public bool combinedColors
		{
			get { return __combineObjectives; }
			set { __combineObjectives = value; }
		}

		public bool RoundBomb
		{
			get { return __roundBomb; }
			set { __roundBomb = value; }
        }
        public bool DoubleRoundBomb
        {
            get { return __doubleRoundbomb; }
            set { __doubleRoundbomb = value; }
        }
        public bool TriRoundBomb
        {
            get { return __TriRoundbomb; }
            set { __TriRoundbomb = value; }
        }

        public bool LineBomb
        {
            get { return __lineBomb; }
            set { __lineBomb = value; }
        }

        public bool merging
        {
            get
            {
                return __merging;
            }
            set
            {
                __merging = value;
            }
        }

		public IList<int> starThresholds
		{
			get
			{
				// Returns a new list each time, so editing the result does not change the stored
				// thresholds.
				return new List<int>(__mastery);
			}
			set
			{
				// Always allocates three slots: fewer values leave the rest at 0, and a fourth
				// value throws IndexOutOfRangeException.
				__mastery = new int[3];
				for (int i = 0; i < value.Count; i++)
				{
					__mastery[i] = value[i];
				}
			}
		}

		public List<string> availableSpawningSetNames
		{
			set
			{
				__availableSpawningSetNames = value.ToArray();
			}
		}

		public string selectedSpawningSetName
		{
			get
			{
				// Both branches read position __spawningSetIndex, since 0 falls back to entry 0;
				// the name list must be set and non-empty first.
				return __spawningSetIndex > 0 ? __availableSpawningSetNames[__spawningSetIndex] : __availableSpawningSetNames[0];
			}
			set
			{
				int index = System.Array.IndexOf(__availableSpawningSetNames, value);
				// An unknown name selects position 0: with sets A, B, C, assigning C stores 2 and
				// assigning Z stores 0.
				__spawningSetIndex = index < 0 ? 0 : index;
			}
		}

		public List<string> availableBossNames
		{
			set
			{
				__bossSelectionList = value.ToArray();
			}
		}

		public string selectedBossName
		{
			get
			{
				// Position 0 reads back as the string "0" rather than the first list entry, so an
				// unknown boss name, which also maps to 0, reads back as "0".
				return(__bossSelectedIndex > 0 ? __bossSelectionList[__bossSelectedIndex] : "0");
			}
			set
			{
				int index = System.Array.IndexOf(__bossSelectionList, value);
				__bossSelectedIndex = index < 0 ? 0 : index;
			}
		}

		public void Refresh ()
		{
			// Fresh lists are needed before the init event fires, since the Add methods append to
			// them without a null check.
			__objectivesItems = new List<LevelSettingsIcon>();
			__objectivesColors = new List<LevelSettingsIcon>();

			__colorOrderItems = new List<LevelSettingsIcon>();
			__dirtSpawnRatioItems = new List<LevelSettingsIcon>();

			__minSpawnRationItems = new List<LevelSettingsIcon>();
			__maxSpawnRationItems = new List<LevelSettingsIcon>();

			__totalMinSpawnItems = new List<LevelSettingsIcon>();
			__totalMaxSpawnItems = new List<LevelSettingsIcon>();

			
			InitCompanionSelection();
		}

		
		//
		// MONO USER INPUT
		//

		void OnEnable()
		{
			Refresh ();
			// Raised after Refresh so handlers find empty lists and the companion names ready.
			this.InvokeEvent (new UIEventArgs_LevelEditor.InitLevelSettingDataEventArg ());
		}

		void OnDisable()
		{
			Reset ();
		}

		//
		// Methods
		//
		
		public void Reset()
		{
			// Unlike Refresh, this leaves the companion name list as it was.
			__objectivesItems = new List<LevelSettingsIcon>();
			__objectivesColors = new List<LevelSettingsIcon>();

			__colorOrderItems = new List<LevelSettingsIcon>();
			__dirtSpawnRatioItems = new List<LevelSettingsIcon>();

			__minSpawnRationItems = new List<LevelSettingsIcon>();
			__maxSpawnRationItems = new List<LevelSettingsIcon>();
			__totalMaxSpawnItems = new List<LevelSettingsIcon>();
			__totalMinSpawnItems = new List<LevelSettingsIcon>();

            __shouldClone = false;
            __companionSelectedIndex = 0;
            oldLevelNum = string.Empty;
            
        }

		public void AddColorOrder(int index, string spriteId, int ratio, ColorId colorID)
		{
			// Entries are appended in call order; GetColorOrder(i) and the other Get methods
			// return the amount of the i-th appended entry of their list.
			__colorOrderItems.Add (new LevelSettingsIcon(colorID.ToString(), ratio));
		}
		public void AddMinSpawnRatio(int index, string spriteId, int ratio, string typeID)
		{
			__minSpawnRationItems.Add (new LevelSettingsIcon(typeID.ToString(), ratio));
		}
		public void AddMaxSpawnRatio(int index, string spriteId, int ratio, string typeID)
		{
			__maxSpawnRationItems.Add (new LevelSettingsIcon(typeID.ToString(), ratio));
		}

		public void AddTotalMaxSpawnRatio(int index, string spriteId, int ratio, string typeID)
		{
			__totalMaxSpawnItems.Add (new LevelSettingsIcon(typeID.ToString(), ratio));
		}

		public void AddTotalMinSpawnRation(int index, string spriteId, int ration, string typeID)
		{
			__totalMinSpawnItems.Add (new LevelSettingsIcon(typeID.ToString(), ration));
		}

		public void AddDirtSpawnRatio(int index, string spriteId, int ratio, string typeID)
		{
			__dirtSpawnRatioItems.Add (new LevelSettingsIcon(typeID.ToString(), ratio));
		}

		public void AddColorObjective(int index, string spriteId, int count, ColorId colorID)
		{
			__objectivesColors.Add (new LevelSettingsIcon(colorID.ToString(), count));
		}
		public void AddItemObjective(int index, string spriteId, int count, ItemTypeId typeID )
		{
			__objectivesItems.Add (new LevelSettingsIcon(typeID.ToString(), count));

		}

		public int GetColorOrder(int index)
		{
			// Throws ArgumentOutOfRangeException when index is not below the number of entries
			// added since the last Refresh or Reset.
			return __colorOrderItems [index]._amount;
		}

		public int GetDirtSpawnRatio(int index)
		{
			return __dirtSpawnRatioItems [index]._amount;
		}

		public int GetSpawnItemMin(int index)
		{
			return __minSpawnRationItems [index]._amount;
		}
		public int GetSpawnItemMax(int index)
		{
			return __maxSpawnRationItems [index]._amount;
		}

		public int GetSpawnTotalItemMax(int index)
		{
			return __totalMaxSpawnItems [index]._amount;
		}
		public int GetSpawnTotalItemMin(int index)
		{
			return __totalMinSpawnItems [index]._amount;
		}

		public int GetColorObjective(int index)
		{
			return __objectivesColors [index]._amount;
		}
		public int GetItemObjective(int index)
		{
			return __objectivesItems [index]._amount;
		}

		//
		// USER INPUT
		//
		private void InitCompanionSelection()
		{
			// Companion choices are the names of CompanionTypeId's values, so
			// __companionSelectedIndex is a position in that list.
			var list = Alsanor.Utils.EnumUtils.EnumToStringList<CompanionTypeId>();
			
			__companionSelectionList = list.ToArray();

			
		}
		public void OnCalculateMasteryValues()
		{
			// Only raises the request; the calculation and any update of these properties happen
			// in the event's handlers.
			this.InvokeEvent (new UIEventArgs_LevelEditor.CalculateMasteryValuesEventArg ());
			

		}

		public void OnCalculateObjectiveValues()
		{
				this.InvokeEvent (new UIEventArgs_LevelEditor.CalculateObjectiveValues ());
			
		}
	}
}
