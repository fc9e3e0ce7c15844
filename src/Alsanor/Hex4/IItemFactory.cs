/*
 * Declares how an existing Entitas Entity is set up as one specific board item: each Init method
 * takes the entity and, in most cases, the board index it sits at, then turns it into a field,
 * cover, gem, bomb, blocker or other special piece. The entity is passed in and nothing is
 * returned, so the caller must create the entity before calling and keeps it afterwards. Several
 * methods also take an initFromLevelData flag and an optional hitpoints count. Callers that leave
 * the count out get 1. Others take a ColorId, a direction or an ItemTypeId.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public interface IItemFactory
	{
		/// <summary>
		/// Unlike most methods here, InitEmptyItem takes an explicit LayerId, so the caller decides
		/// which layer the empty item occupies.
		/// </summary>
		void InitEmptyItem(Entity item, int index, LayerId layerId);

		/// <summary>
		/// InitField and InitCover pick the kind of item from a string type rather than through a
		/// dedicated method per kind.
		/// </summary>
		void InitField(Entity item, string type, int index, bool initFromLevelData);
		void InitPipeField(Entity item, int index);
		void InitCover(Entity item, string type, int index, bool initFromLevelData);

		/// <summary>
		/// When hitpoints is omitted it is 1, here and in every other method that declares it.
		/// </summary>
		void InitBackgroundField(Entity item, int index, bool initFromLevelData, int hitpoints = 1);
		void InitCreatorFields(Entity item, int index, bool initFromLevelData, int hitpoints = 1);
		void InitEmptyField(Entity item, int index);
		void InitExitField(Entity item, int index);
		void InitNormalField(Entity item, int index);
		void InitSwitcherField(Entity item, int index);
		void InitConverterCover(Entity item, int index);

		void InitNormalGem(Entity item, int index, ColorId colorId);
		void InitWindowGem(Entity item, int index);
		void InitBlockingGem(Entity item, int index);
		void InitGlue(Entity item, int index);
		void InitSpawningField(Entity item, int index);
		void InitDirtGem(Entity item, int index, bool initFromLevelData, int hitpoints = 1);
		/// <summary>
		/// Each dropping-item variant takes an ItemTypeId. The treasure-box variant also needs the
		/// boxId of the box it belongs to.
		/// </summary>
		void InitDroppingItem(Entity item, int index, ItemTypeId typeId);
		void InitEventDroppingItem(Entity item, int index,  ItemTypeId typeId);
		void InitTreasureBoxDroppingItem(Entity item, int index, int boxId, ItemTypeId typeId);

		void InitLayeredItem(Entity item, int index, bool initFromLevelData, int hitpoints = 1);
		void InitIcanItem(Entity item, int index, bool initFromLevelData, int hitpoints = 1);
		void InitCreamFactoryItem(Entity item, int index);
		void InitCreamItem(Entity item, int index);
		void InitBricks(Entity item, int index, bool initFromLevelData, int hitpoints = 1 );
		/// <summary>
		/// These cover methods also accept an optional options string in addition to hitpoints.
		/// </summary>
		void InitCagedCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "");
		void InitNetFactoryCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "");
		void InitNetCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "");
		void InitTapeCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "");

		void InitRoundBomb(Entity item, int index);
        void InitSkillBombOne(Entity item, int index);
		void InitSkillBomb(Entity item, int index);
		void InitSkillCrossLine(Entity item, int index);
		void InitSkillDoubleBomb(Entity item, int index);
		void InitSkillDDBomb(Entity item, int index);
		void InitLineBomb(Entity item, int index);
		void InitRainbow(Entity item, int index);
		void InitTriLineBomb(Entity item, int index);
		void InitStarBomb(Entity item, int index);
		void InitDoubleRoundBomb(Entity item, int index);
		void InitTriRoundBomb(Entity item, int index);
		void InitDoubleRainbow(Entity item, int index);
		void InitRainBomb(Entity item, int index);
		void InitRainBullet(Entity item, int index);
		void InitColumnBursterEffect(Entity item, int index);
		void InitTutorialCover(Entity item, int index);
		/// <summary>
		/// Like InitEmptyItem, InitNoneItem takes a LayerId in addition to the index.
		/// </summary>
		void InitNoneItem(Entity item, int index, LayerId layerId);
		void InitTutorial(Entity item, string type, int index);
		void InitCompanionColorCollect(Entity item, int index);

		void InitClimber(Entity item, int index, ColorId colorId);
		void InitSpawnClimberCover(Entity item, int index);

		/// <summary>
		/// The boost item methods take no board index. InitBoostItem is configured only by its
		/// ProjectileType.
		/// </summary>
		void InitBoostItem(Entity item, ProjectileType type);
		void InitBoostItem_5(Entity item);

		void InitBoss(Entity item, int index);
		void InitBossPart (Entity item, int index);
		void InitTreasureBox(Entity item, int index);
		void InitTreasureBoxPart (Entity item, int index);


		/// <summary>
		/// When colorCount is omitted it is 6.
		/// </summary>
		void InitWheel(Entity item, int index, bool initFromLevelData, int colorCount = 6);
        void InitBlackHole(Entity item, int index);
        void InitSmallBlackHole(Entity item, int index);
        void InitSnake(Entity item, int index);

		/// <summary>
		/// InitCannon and InitCleaner take a rotating flag, and InitCleaner also takes an integer
		/// direction.
		/// </summary>
		void InitCannon(Entity item, int index, bool rotating);
		void InitStone(Entity item, int index);
		void InitStoneBomb(Entity item, int index);
		void InitCleaner(Entity item, int index, bool rotating, int direction);
		/// <summary>
		/// The colored variants from here on carry a ColorId. The bullet-style ones also take an
		/// integer direction.
		/// </summary>
		void InitCannonGem(Entity item, int index, ColorId colorId, int direction);

		void InitKey(Entity item, int index, ColorId colorId);
		void InitLock(Entity item, int index, bool initFromLevelData);
		void InitQuestionGem(Entity item, int index, ColorId colorId);
		void InitQuestionBox(Entity item, int index, ColorId colorId);
		void InitColorBomb(Entity item, int index, ColorId colorId);
		void InitColorDoubleBomb(Entity item, int index, ColorId colorId);
		void InitColorThreeBomb(Entity item, int index, ColorId colorId);
		void InitColorBullet(Entity item, int index, ColorId colorId, int direction);
		void InitColorStar(Entity item, int index, ColorId colorId);
		void InitColorTribullet(Entity item, int index, ColorId colorId, int direction);
		void InitColorRainbow(Entity item, int index, ColorId colorId);
	}
}
