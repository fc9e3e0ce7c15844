/*
 * Groups the mutable state that UI screens share. The constructor builds one instance of each
 * nested holder, and callers reach them through properties whose setters are private, except for
 * the login bonus and the rename flag. Most holders have a Reset or ClearAllData that returns them
 * to their constructor defaults, so a screen can clear its state for reuse without rebuilding
 * UIState. VictoryView is the largest holder and tallies collected colors per game and per move,
 * while Game decides which special item a match length can create.
 */
using System.Collections.Generic;
using Alsanor.Services.Identity;
using System;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class UIState : IUIState
	{
		/// <summary>
		/// Every holder is created here, so each property below is non-null from construction on;
		/// rename starts false.
		/// </summary>
		public UIState() {
			worldMap = new WorldMap ();
			avatarState = new AvatarState ();
			identityConflictState = new IdentityConflictState ();
			defeatViewState = new DefeatView ();
			unlockLevel = new UnlockLevel ();
			victoryView = new VictoryView ();
			snsShareState = new SNSShareState();
			rankState = new RankState();
			gameState = new Game ();
			popupComplete = new PopupComplete ();
			levelInfo = new LevelInfo ();
			rename = false;
			continousLoginBonus = new ContinousLoginBonus ();
		}
		public  WorldMap worldMap { get; private set; }
		public  AvatarState avatarState { get; private set; }
		public  IdentityConflictState identityConflictState { get; private set; }
		public  DefeatView        defeatViewState { get; private set; }
		public  UnlockLevel       unlockLevel { get; private set; }
		public  VictoryView        victoryView { get; private set; }
		public  SNSShareState        snsShareState { get; private set; }
		public  RankState                rankState { get; private set; }
		public  Game gameState { get; private set; }
		public  PopupComplete popupComplete { get; private set; }
		public  LevelInfo levelInfo { get; private set; }
		/// <summary>
		/// Unlike the holders above, this holder and rename can be replaced by any caller.
		/// </summary>
		public  ContinousLoginBonus continousLoginBonus { get; set; }
		public  bool rename { get; set; }

		public class ContinousLoginBonus
		{
			public ContinousLoginBonus()
			{
			}

			public int curLoginBonusDay;

			public void ClearAllData()
			{
				curLoginBonusDay = 0;
			}
		}

		public class SNSShareState
		{
			/// <summary>
			/// The constructor and Reset set the same defaults: empty strings, page 0 and no result
			/// callback.
			/// </summary>
			public SNSShareState() {
				localSharePicPath = string.Empty;
				sharedesc = string.Empty;
				url = string.Empty;
				pageId = 0;
				onShareResult = null;
			}
			public string localSharePicPath;
			public string sharedesc;
			public string url;
			public int pageId = 0;
			/// <summary>
			/// Holds a callback that takes the share result; Reset drops it, so a handler from one
			/// share is not kept for the next.
			/// </summary>
			public System.Action<SWorker.SocialWorkerResult> onShareResult = null;

			public void Reset(){
				localSharePicPath = string.Empty;
				sharedesc = string.Empty;
				url = string.Empty;
				pageId = 0;
				onShareResult = null;
			}
		}

		public class RankState
		{
			public RankState(){
				rankFriendsNum = 0;
				inviteFriendsNum = 0;
			}

			public int rankFriendsNum { get; set; }
			public int inviteFriendsNum { get; set; }

			public void Reset(){
				rankFriendsNum = 0;
				inviteFriendsNum = 0;
			}
		}

		public class IdentityConflictState{
			public IdentityConflictState() {
				// Stays null until a conflict is assigned.
				identityConflict = null;
			}
			public Alsanor.Services.Identity.IdentityConflict identityConflict { get;set; }
		}

		public class AvatarState{
			public AvatarState() {
				getNewAvatarID = 0;
				recommandAvatarID = 0;
				// isCancel starts true, while the other fields start at 0.
				isCancel = true;
				currentLevelIndex = 0;
			}
			public int getNewAvatarID { get;set; }
			public int recommandAvatarID { get; set; }
			public bool isCancel { get; set; }
			public int currentLevelIndex { get; set; }
        }

		public class DefeatView
		{
			public DefeatView(){
				lossReason = LossReasonId.None;
			}
			public LossReasonId lossReason;
		}

        public class UnlockLevel
        {
			/// <summary>
			/// Values for state; the 0 that Reset sets equals CLOSE.
			/// </summary>
			public const int CLOSE = 0;
			public const int NEXT_LEVEL = 1;
			public const int RETRY = 2;

            public UnlockLevel()
            {
                Reset();
            }

            public int currentUnlockLevel { get; set; }
            public int state { get; set; }
            public void Reset()
            {
                currentUnlockLevel = 0;
                state = 0;
            }//**** End public void Reset()
        }//**** End public class UnlockLevel

		public class VictoryView
		{
			public VictoryView(){
			}

			public int scoreAmount;
			public int starAmount;
			/// <summary>
			/// Filled during a level; Reset empties it.
			/// </summary>
			public Dictionary<int, int> treasureBoxIDs = new Dictionary<int, int>();
			public int firstClearedRewardCount;
			/// <summary>
			/// Every color key is seeded with 0, so the indexer reads in AddColorCount and GetCount
			/// find an entry; a key missing from this table would throw KeyNotFoundException.
			/// </summary>
			private Dictionary<ColorId, int> _getColors = new Dictionary<ColorId, int>{
				{ColorId.Color0, 0},
				{ColorId.Color1, 0},
				{ColorId.Color2, 0},
				{ColorId.Color3, 0},
				{ColorId.Color4, 0},
				{ColorId.Color5, 0},
			};
			/// <summary>
			/// Counts for the current move. Only ClearGetColorsByOneMove and Reset clear it, so the
			/// counts carry over into later moves until one of those is called.
			/// </summary>
			private Dictionary<ColorId, int> _getColorsByOneMove = new Dictionary<ColorId, int>{
				{ColorId.Color0, 0},
				{ColorId.Color1, 0},
				{ColorId.Color2, 0},
				{ColorId.Color3, 0},
				{ColorId.Color4, 0},
				{ColorId.Color5, 0},
			};
			/// <summary>
			/// Best single-move count for each color, kept across moves until
			/// ClearMaxGetColorsByOneMove or Reset runs.
			/// </summary>
			private Dictionary<ColorId, int> _maxGetColorsByOneMove = new Dictionary<ColorId, int>{
				{ColorId.Color0, 0},
				{ColorId.Color1, 0},
				{ColorId.Color2, 0},
				{ColorId.Color3, 0},
				{ColorId.Color4, 0},
				{ColorId.Color5, 0},
			};
			/// <summary>
			/// Best total over all colors in a single move. It may come from a different move than
			/// any of the per-color maxima.
			/// </summary>
			private int _maxTotalColorsByOneMove = 0;

			public void DefeatView(){
				Reset();
			}

			public void ClearGetColorsByOneMove(){
				// Copies the keys into a list first, so the loop can assign into the dictionary
				// without enumerating it at the same time.
				List<ColorId> keys = new List<ColorId> (_getColorsByOneMove.Keys);

				for (int i = 0; i < keys.Count; i ++) {
					_getColorsByOneMove [keys[i]] = 0;
				}
			}

			public void ClearMaxGetColorsByOneMove(){
				List<ColorId> keys = new List<ColorId> (_maxGetColorsByOneMove.Keys);

				for (int i = 0; i < keys.Count; i ++) {
					_maxGetColorsByOneMove [keys[i]] = 0;
				}

				_maxTotalColorsByOneMove = 0;
			}

			private void ClearGetColors(){
				List<ColorId> keys = new List<ColorId> (_getColors.Keys);
				
				for (int i = 0; i < keys.Count; i ++) {
					_getColors [keys[i]] = 0;
				}
			}

			public void AddColorCount(ColorId colorID, int count){
				int current = _getColors[colorID];
				_getColors[colorID] = current + count;
			}
			
			public void AddColorCountByOneMove(ColorId colorID, int count){
				int current = _getColorsByOneMove[colorID];
				_getColorsByOneMove[colorID] = current + count;
			}

			/// <summary>
			/// Folds the current move into the maxima. Example: a move of Color0 3 and Color1 2
			/// gives maxima of 3 and 2 and a total of 5; a later move of Color0 4 alone raises
			/// Color0 to 4 but leaves the total at 5, because 4 is less than 5.
			/// </summary>
			public void CaculateMaxColorsByOneMove(){
				int total = 0;

				int maxTmp = 0;
				int tmp = 0;

				foreach(ColorId tmpKey in _getColorsByOneMove.Keys){
					maxTmp = _maxGetColorsByOneMove[tmpKey];
					tmp = _getColorsByOneMove[tmpKey];
						_maxGetColorsByOneMove[tmpKey] = (tmp > maxTmp) ? tmp : maxTmp;

					total += tmp;
				}

					_maxTotalColorsByOneMove = (total > _maxTotalColorsByOneMove) ? total : _maxTotalColorsByOneMove;
			}

			public int GetMaxColorCountByOneMove(ColorId color){
				return _maxGetColorsByOneMove[color];
			}

			public int GetTotalMaxColorCountByOneMove(){
				return _maxTotalColorsByOneMove;
			}

			public int GetColorCount(ColorId color) {
				return GetCount(_getColors, color);
			}

			/// <summary>
			/// Sums the six seeded colors through GetColorCount.
			/// </summary>
			public int GetTotalColorCount() {		
				int total = 0;
				foreach (ColorId key in _getColors.Keys) {
					total += GetColorCount(key);
				}
				return total;
			}

			private int GetCount<T>(IDictionary<T, int> dict, T key) {
				return dict[key];
			}

			/// <summary>
			/// Clears every tally, including the per-move maxima and the best total.
			/// </summary>
			public void Reset () {
				scoreAmount = 0;
				starAmount = 0;
				firstClearedRewardCount = 0;
				treasureBoxIDs.Clear();
				
				ClearGetColors();
				ClearGetColorsByOneMove();
				ClearMaxGetColorsByOneMove();
			}
		}

		public class WorldMap {
			public WorldMap() {
				Reset();
			}
			public bool autoStartNextLevel { get; set; }
			public int animateLevelIndex { get; set; }
			public int retryLevel { get; set; }
			public bool unlockNewLevel { get; set; }
			/// <summary>
			/// Both level fields reset to -1, a value that no index of 0 or above can take.
			/// </summary>
			public void Reset() {
				autoStartNextLevel = false;
				animateLevelIndex = -1;
				retryLevel = -1;
				unlockNewLevel = false;
			}
		}
		
		public class Game {
			
			public Game() {
				Reset();
			}
			
			public  bool isGameInit { get; set; }
			/// <summary>
			/// Auto merge defaults to on, while the init flag defaults to off.
			/// </summary>
			public  bool isAutoMerge { get; set; }

			public void Reset() {
				isGameInit = false;
				isAutoMerge = true;
			}
			
			/// <summary>
			/// Minimum match length for each special item. It stays empty until AddSuperBomb_3
			/// runs, so GetSpecialLength throws KeyNotFoundException before then.
			/// </summary>
			IDictionary<ItemTypeId, int> _specialMinLengths = new Dictionary<ItemTypeId, int> ();
			
			void AddSpecialLength(ItemTypeId typeId, int length) {
				_specialMinLengths[typeId] = length;
			}
			
			public int GetSpecialLength(ItemTypeId typeId) {
				return _specialMinLengths[typeId];
			}
			
			/// <summary>
			/// Clamps the length to 8 and then needs an exact match with some item's length. A
			/// length of 10 becomes 8 and matches TriRoundBomb; a length of 4 matches nothing. A
			/// prevented item holds int.MaxValue, which a clamped length never equals.
			/// </summary>
			public bool CanCreateSuperGems(int length){
				length = length > 8 ? 8 : length;

				if (_specialMinLengths.Values.Contains(length))
					return true;
				return false;
			}
			
			/// <summary>
			/// Clears the table first, so each call rebuilds it. Lengths 5 to 8 map in turn to
			/// RoundBomb, LineBomb, DoubleRoundBomb and TriRoundBomb, and any item listed in
			/// preventItems gets int.MaxValue instead.
			/// </summary>
			public void AddSuperBomb_3(IList<ItemTypeId> preventItems) {
				_specialMinLengths.Clear();

				int num = preventItems.Contains(ItemTypeId.RoundBomb) ? int.MaxValue : 5;
				AddSpecialLength(ItemTypeId.RoundBomb, num);
				
				num = preventItems.Contains(ItemTypeId.LineBomb) ? int.MaxValue : 6;
				AddSpecialLength(ItemTypeId.LineBomb, num);

				num = preventItems.Contains(ItemTypeId.DoubleRoundBomb) ? int.MaxValue : 7;
				AddSpecialLength(ItemTypeId.DoubleRoundBomb, num);
				
				num = preventItems.Contains(ItemTypeId.TriRoundBomb) ? int.MaxValue : 8;
				AddSpecialLength(ItemTypeId.TriRoundBomb, num);
			}
		}

		public class PopupComplete{
			public PopupComplete(){
				Reset();
			}
			public string prefixPic { get; set;}
			public string pic { get; set;}
			public void Reset(){
				prefixPic = String.Empty;
				pic = String.Empty;
			}
		}

		public class LevelInfo{
			public LevelInfo(){
			}

			/// <summary>
			/// Eight zeroed slots, one per prop.
			/// </summary>
			public List<int> propInfo = new List<int>{ 0, 0, 0, 0, 0, 0, 0, 0 };

			public enum LevelState
			{
				Defeat,
			}

			public int reviveTimes = 0;
			public int levelState = 0;
			public int starsCount = 0;

			public int overMoves = 0;
			public int usedMoves = 0;
			public int victoryDegree = 0;
			public int currentAvatar = 0;
			public float progress = 0;
			public int score = 0;

			/// <summary>
			/// Assigns a new list rather than zeroing the old one, so any reference still held to
			/// the previous propInfo keeps its values.
			/// </summary>
			public void ClearAllData(){
				propInfo = new List<int>{ 0, 0, 0, 0, 0, 0, 0, 0 };
				reviveTimes = 0;
				starsCount = 0;
				overMoves = 0;

				usedMoves = 0;
				victoryDegree = 0;
				currentAvatar = 0;
				progress = 0;
				score = 0;
			}
		}
	}
}
