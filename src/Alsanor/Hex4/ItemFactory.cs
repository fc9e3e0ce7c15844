/*
 * Builds game-board entities by attaching components to an Entitas Entity that the caller
 * supplies, with public Init methods for each kind of item, field, cover, effect and tutorial
 * cell. Most Init methods first store the entity and grid index in the _item and _index properties
 * and dispatch the reset signal for that entity. They then call the protected Add helpers, which
 * all read those two properties, so one Init must finish before another starts on the same
 * factory. Level data is read through GetStringFromLevel, which maps a layer and a grid index to a
 * cell of the level. InitCover, InitField and InitTutorial turn one-character type codes into the
 * matching Init call. Most entities also get a "types" serialization token and a prefab path for
 * their view.
 */
using Entitas;
using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
    /// <summary>
    /// Implements IItemFactory. Its only state is the entity and index currently being built, plus
    /// the services filled in through the [Inject] properties.
    /// </summary>
    public class ItemFactory : IItemFactory {
        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IActivityConfig activityConfig { get; set; }

        /// <summary>
        /// Does no work. Every dependency arrives through the [Inject] properties, so any method
        /// that touches board, level, settings or colors needs injection to have run first.
        /// </summary>
        public ItemFactory() {

        }

        /// <summary>
        /// Sets up a fixed obstacle on the Items layer, recorded as "+". It has no Hitpoints,
        /// ScoringValue or view; Invisible is added next to Blocking and Slippery.
        /// </summary>
        public void InitBlockingGem(Entity item, int index) {
            // _item must be assigned before Reset, because Reset dispatches whatever _item holds.
            // _index must be set before AddBoardPosition and AddScreenPosition, which both read
            // it.
            _item = item;
            _index = index;
            Reset();
            // AddItemType also attaches DelayDestroy. Blocking is not one of the adjusted cases in
            // AddItemDelayDestroy, so the delay is the plain settings.phaseCrossDuration.
            AddItemType(ItemTypeId.Blocking);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddSerialization("types", "+");
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.Slippery);
            item.AddComponent(CId.Invisible);
            item.AddComponent(CId.ClimberLoseCondition);
            item.AddComponent(CId.UntargetableByCompanion);
        }

        /// <summary>
        /// Built the same way as InitBlockingGem, and also recorded as "+", but with Glue in place
        /// of Slippery. The shared token means the "types" value alone cannot tell the two apart.
        /// </summary>
        public void InitGlue(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Blocking);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddSerialization("types", "+");
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.Glue);
            item.AddComponent(CId.Invisible);
            item.AddComponent(CId.ClimberLoseCondition);
            item.AddComponent(CId.UntargetableByCompanion);
        }

        /// <summary>
        /// Spawner placed on LayerId.Fields rather than Items and recorded as "A"; InitField maps
        /// code "A" here. Besides Spawning it carries Blocking, Slippery, Invisible and
        /// ClimberLoseCondition.
        /// </summary>
        public void InitSpawningField(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Spawning);
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();
            AddSerialization("types", "A");
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.Slippery);
            item.AddComponent(CId.Spawning);
            item.AddComponent(CId.ClimberLoseCondition);
            item.AddComponent(CId.Invisible);
            item.AddComponent(CId.UntargetableByCompanion);
        }

        /// <summary>
        /// Window items get no view from their own setup. Their only view comes from
        /// CheckInitWithItemType, which looks at what already sits on the Fields and Covers layers
        /// at the same index.
        /// </summary>
        public void InitWindowGem(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Window);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddSerialization("types", "-");
            item.AddComponent(CId.Window);
            item.AddComponent(CId.Invisible);
            item.AddComponent(CId.UntargetableByCompanion);

            // Runs last because it only adds the view. The field and cover entities for this index
            // must already be on the board when a window is created.
            CheckInitWithItemType(index);
        }

        /// <summary>
        /// Picks the window's background from the other layers at the same index. A field with a
        /// Creator component gives DefaultBackgroundField. Otherwise, a cover that is neither
        /// PortalEntrance nor PortalExit gives WindowBackgroundField, and a portal cover leaves the
        /// window with no view at all. Both GetItemAt results are used directly, so both layers
        /// need an entity at this index.
        /// </summary>
        void CheckInitWithItemType(int index) {
            Entity field = board.GetItemAt(LayerId.Fields, index);
            if(field.GetComponent(CId.Creator) != null) {
                AddItemView("Prefabs/Game/Items/DefaultBackgroundField");
            } else {
                Entity cover = board.GetItemAt(LayerId.Covers, index);
                if(cover.GetComponent(CId.PortalEntrance) == null && cover.GetComponent(CId.PortalExit) == null) {
                    AddItemView("Prefabs/Game/Items/WindowBackgroundField");
                }
            }


        }

        /// <summary>
        /// Boss pivot on the Items layer with Boss and BossPivot markers. InitBossPart builds cells
        /// with the same hit and blocking markers but without those two markers or a score. It is
        /// recorded as "$" and always uses BossPrefab.
        /// </summary>
        public void InitBoss(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Boss);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            item.AddComponent(CId.Boss);
            item.AddComponent(CId.BossPivot);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HittableBoss);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.UntargetableByCompanion);

            // AddScoreValue creates the ScoringValue component, so the next two lines can fetch it
            // by id. With factor 1 the amount equals settings.scoreBossHit: a setting of 200 gives
            // an amount of 200, needResetAmount true and a resetAmount of 200.
            AddScoreValue(settings.scoreBossHit, 1);
            item.GetComponent<ScoringValue>(CId.ScoringValue).needResetAmount = true;
            item.GetComponent<ScoringValue>(CId.ScoringValue).resetAmount = settings.scoreBossHit;


            AddSerialization("types", "$");
            ICustomLevel customlevel = customlevelDic.GetItemByLevel(level.levelNum - 1);
            string viewId;

            viewId = "Prefabs/Game/Items/BossPrefab";

            AddItemView(viewId);


        }

        /// <summary>
        /// Boss cell without the Boss and BossPivot markers or a ScoringValue. It carries Blocking,
        /// HittableBoss, SwapBlocking and HittableByNeighbor, is recorded as "%" and uses
        /// BossPartPrefab.
        /// </summary>
        public void InitBossPart(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Boss);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddSerialization("types", "%");
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HittableBoss);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.UntargetableByCompanion);
            AddItemView("Prefabs/Game/Items/BossPartPrefab");
        }

        /// <summary>
        /// Stationary cannon with CannonShooting, Activatable and ActivateOnceOnHit. The direction
        /// comes from the "options" cell of the Items layer at this index. The isRotating argument
        /// is stored on Rotating and also picks the colour flag sent to the view.
        /// </summary>
        public void InitCannon(Entity item, int index, bool isRotating) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Cannon);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();

            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.CannonShooting);
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.BlockShootingAndExplosions);
            item.AddComponent(CId.UntargetableByCompanion);

            // The first Reloadable, stored under CId.ReloadingBeforeHandleItem, lists
            // ToActivateOnceOnHit as the component id it restores.
            var reloadable = item.AddComponent<Reloadable>(CId.ReloadingBeforeHandleItem);
            reloadable.componentIdsToReload = new int[]{
                        CId.ToActivateOnceOnHit,
            };

            // Rotating holds direction and isRotating. ToRotate is added now and is also listed in
            // the second Reloadable, which is stored under its own id, CId.ReloadingAfterSwap, so
            // the two Reloadables do not collide.
            var rotating = item.AddComponent<Rotating>(CId.Rotating);
            item.AddComponent(CId.ToRotate);
            var reloadable2 = item.AddComponent<Reloadable>(CId.ReloadingAfterSwap);
            reloadable2.componentIdsToReload = new int[]{CId.ToRotate};

            // int.TryParse writes 0 into direction when parsing fails, so the explicit fallback of
            // 1 is needed. An empty or "-" cell gives direction 1, while "4" gives 4; a parsed
            // value is not range-checked.
            string option = GetStringFromLevel(LayerId.Items, "options", _index);
            if(!int.TryParse(option, out rotating.direction)) {
                rotating.direction = 1;
            }

            rotating.isRotating = isRotating;

            AddSerialization("types", "C");
            AddItemView("Prefabs/Game/Items/CannonPrefab");

            // Both events go into the same ItemEvents list. The view receives the starting
            // direction and a colour flag: 1 for a rotating cannon, 0 for a fixed one.
            var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);

            ItemEvents.Event rotateEvent = new ItemEvents.Event() {
                id = ItemEventId.Rotate,
            };
            rotateEvent.options["direction"] = rotating.direction;
            itemEvents.events.Add(rotateEvent);

            ItemEvents.Event updateColorEvent = new ItemEvents.Event() {
                id = ItemEventId.UpdateColor,
            };
            updateColorEvent.options["color"] = isRotating ? 1 : 0;
            itemEvents.events.Add(updateColorEvent);
        }

        /// <summary>
        /// Swappable, movable and coloured shooter that fires once when hit. Unlike InitCannon it
        /// has one hitpoint, scores settings.scoreItem, always rotates, starts with
        /// ToActivateOnceOnHit, and is recorded as "g" with a colour code.
        /// </summary>
        public void InitCannonGem(Entity item, int index, ColorId colorId, int direction) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.CannonGem);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreItem);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.CannonShooting);
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);

            var rotating = item.AddComponent<Rotating>(CId.Rotating);
            // Directions 0 to 5 are kept. Any value of 6 or more, for example 6 or 99, is replaced
            // by SeededRandom.NextInt(6); a negative value passes through unchanged.
            rotating.direction = (direction < 6) ? direction : SeededRandom.NextInt(6);
            rotating.isRotating = true;
            item.AddComponent(CId.ToRotate);
            var reloadable2 = item.AddComponent<Reloadable>(CId.ReloadingAfterSwap);
            reloadable2.componentIdsToReload = new int[]{CId.ToRotate};


            // The colour is stored twice: in the ItemColor component, and as the "colors"
            // serialization code from colors.GetColorCode. UpdateViewColor is added along with it.
            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;


            AddSerialization("types", "g");
            AddSerialization("colors", colors.GetColorCode(colorId));

            item.AddComponent(CId.UpdateViewColor);


            AddItemView("Prefabs/Game/Items/CannonGemPrefab");


            var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event rotateEvent = new ItemEvents.Event() {
                id = ItemEventId.Rotate,
            };
            rotateEvent.options["direction"] = rotating.direction;
            itemEvents.events.Add(rotateEvent);
        }

        /// <summary>
        /// Built like InitCannon but it starts with ToActivateOnceOnHit, is not Activatable, and
        /// falls back to a random direction instead of 1. It is recorded as "e" when rotating and
        /// "f" when fixed, so the rotation flag survives serialization. Only a Rotate event is
        /// queued, with no UpdateColor event.
        /// </summary>
        public void InitCleaner(Entity item, int index, bool isRotating, int direction) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Cleaner);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();

            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.CannonShooting);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.BlockShootingAndExplosions);
            item.AddComponent(CId.UntargetableByCompanion);

            var reloadable = item.AddComponent<Reloadable>(CId.ReloadingBeforeHandleItem);
            reloadable.componentIdsToReload = new int[]{
                        CId.ToActivateOnceOnHit,
            };

            var rotating = item.AddComponent<Rotating>(CId.Rotating);
            item.AddComponent(CId.ToRotate);
            var reloadable2 = item.AddComponent<Reloadable>(CId.ReloadingAfterSwap);
            reloadable2.componentIdsToReload = new int[]{CId.ToRotate};

            string option = GetStringFromLevel(LayerId.Items, "options", _index);
            // A failed TryParse leaves 0 in direction, which the random draw then overwrites. A
            // parsed cell such as "3" is kept as it is.
            if(!int.TryParse(option, out rotating.direction)) {
                rotating.direction = SeededRandom.NextInt(6);
            }

            rotating.isRotating = isRotating;

            if(isRotating) {
                AddSerialization("types", "e");
            } else {
                AddSerialization("types", "f");
            }
            AddItemView("Prefabs/Game/Items/CleanerPrefab");

            var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);

            ItemEvents.Event rotateEvent = new ItemEvents.Event() {
                id = ItemEventId.Rotate,
            };
            rotateEvent.options["direction"] = rotating.direction;
            itemEvents.events.Add(rotateEvent);
        }

        /// <summary>
        /// Coloured climber on the Items layer with one hitpoint and settings.scoreItem. It is both
        /// Blocking and Swappable, and it takes its colour from the argument rather than from level
        /// data.
        /// </summary>
        public void InitClimber(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Climber);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreItem);
            item.AddComponent(CId.Climbing);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Charging);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;

            AddSerialization("types", "c");
            AddSerialization("colors", colors.GetColorCode(colorId));
            item.AddComponent(CId.UpdateViewColor);
            AddItemView("Prefabs/Game/Items/ClimberPrefab");
        }

        /// <summary>
        /// Minimal effect entity: board and screen position, Dissolvable and a view. It has no
        /// ItemType, so AddItemDelayDestroy never runs and no DelayDestroy is attached.
        /// </summary>
        public void InitCompanionColorCollect(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            item.AddComponent(CId.Dissolvable);
            AddItemView("Prefabs/Game/Items/CompanionColorCollectPrefab");
        }

        /// <summary>
        /// Swappable exploder with radius 1 and amount 1. destroyAllLayers is set to true here
        /// instead of coming from settings.bombDestroysAllLayers. It has a hitpoint but no
        /// ScoringValue, ActivateOnceOnHit or serialization token.
        /// </summary>
        public void InitBlackHole(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.BlackHole);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.CanExploding);

            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 1;
            exploding.amount = 1;
            exploding.destroyAllLayers = true;

            item.AddComponent(CId.CollateralDelay);
            item.AddComponent(CId.Activatable);

            AddItemView("Prefabs/Game/Items/BlackHolePrefab");
        }

        /// <summary>
        /// Identical to InitBlackHole except for explosion radius 0 instead of 1, and its own
        /// prefab.
        /// </summary>
        public void InitSmallBlackHole(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.BlackHole);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.CanExploding);

            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 0;
            exploding.amount = 1;
            exploding.destroyAllLayers = true;

            item.AddComponent(CId.CollateralDelay);
            item.AddComponent(CId.Activatable);

            AddItemView("Prefabs/Game/Items/SmallBlackHolePrefab");
        }

        /// <summary>
        /// Has no behaviour markers: only the Snake type, board and screen positions, and a view.
        /// </summary>
        public void InitSnake(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Snake);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();

            AddItemView("Prefabs/Game/Items/SnakePrefab");
        }

        /// <summary>
        /// Caged cover on the Covers layer. With initFromLevelData the count comes from the Covers
        /// "hitpoints" cell and the hitpoints argument is ignored; otherwise the argument is used.
        /// InitCover passes 1.
        /// </summary>
        public void InitCagedCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "") {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Caged);
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.AlternativeHailstormTarget);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent<Score_Scale>(CId.Score_Scale);

            // Both branches leave the final count in hitpoints, so the serialization and the view
            // below see the same number. A level cell of "3" gives Hitpoints 3, a "hitpoints"
            // token of "3" and a view event starting at 3. An unparsable cell gives 0 through
            // GetIntFromLevel.
            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Covers);
            } else {
                AddHitpoints(hitpoints);
            }

            AddSerialization("types", "#");
            AddSerialization("hitpoints", hitpoints.ToString());
            InitializeHitpointsView(hitpoints);
            AddItemView("Prefabs/Game/Items/CagedItemPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
        }

        /// <summary>
        /// Coloured lock cover. Its strength goes into a separate component under
        /// CId.Lock_Hitpoints rather than CId.Hitpoints. Its colour comes from the Covers "options"
        /// cell rather than from an argument. It also carries DestroyStopping and CoverConstrain,
        /// which the caged cover does not.
        /// </summary>
        public void InitLock(Entity item, int index, bool initFromLevelData) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Lock);
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.DestroyStopping);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.Lock);
            item.AddComponent(CId.CoverConstrain);
            item.AddComponent<Score_Scale>(CId.Score_Scale);

            // GetIntFromLevel returns 0 for a missing or non-numeric cell, so a bad cell yields a
            // lock with 0 lock hitpoints.
            int hitpoints = GetIntFromLevel(LayerId.Covers, "hitpoints", _index);
            var lockHitpoints = item.AddComponent<Hitpoints>(CId.Lock_Hitpoints);
            lockHitpoints.amount = hitpoints;



            // The colour is stored under CId.Lock_Color, not CId.ItemColor. The options cell is
            // read as an integer and cast, so "2" becomes (ColorId)2. The sprite id of that colour
            // then names the prefab as LockPrefab_ followed by the id.
            var itemColor = item.AddComponent<ItemColor>(CId.Lock_Color);
            itemColor.id = AddColorFromOption(LayerId.Covers);

            string spriteId = colors.GetSpriteId(itemColor.id);

            AddSerialization("colors", colors.GetColorCode(itemColor.id));
            AddSerialization("types", "y");
            AddSerialization("hitpoints", hitpoints.ToString());
            InitializeHitpointsView(hitpoints);
            AddItemView("Prefabs/Game/Items/LockPrefab_" + spriteId);


            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
        }

        /// <summary>
        /// Cover with one fixed hitpoint plus Magnet and NeighborHitting markers. The count never
        /// comes from level data, and no hitpoints view event or "hitpoints" token is written. It
        /// is reached from InitCover with code "M".
        /// </summary>
        public void InitMagnetCover(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Magnet);
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.Magnet);
            item.AddComponent(CId.NeighborHitting);
            item.AddComponent(CId.UntargetableByCompanion);

            AddHitpoints(1);
            AddSerialization("types", "M");
            AddItemView("Prefabs/Game/Items/MagnetCoverItemPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveJail);
        }

        /// <summary>
        /// Net cover built exactly like InitCagedCover apart from ItemTypeId.Net, the "Z" token and
        /// the prefab. The hitpoints rule is the same.
        /// </summary>
        public void InitNetCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "") {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Net);
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.AlternativeHailstormTarget);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent<Score_Scale>(CId.Score_Scale);


            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Covers);
            } else {
                AddHitpoints(hitpoints);
            }

            AddSerialization("types", "Z");
            AddSerialization("hitpoints", hitpoints.ToString());
            InitializeHitpointsView(hitpoints);
            AddItemView("Prefabs/Game/Items/NetItemPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
        }

        /// <summary>
        /// Net cover that also carries a Factory component of type FactoryType.SPIDER and is
        /// recorded as "z". Apart from that it follows the caged and net covers, including the
        /// hitpoints rule.
        /// </summary>
        public void InitNetFactoryCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "") {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.NetFactory);
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.AlternativeHailstormTarget);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent<Score_Scale>(CId.Score_Scale);

            var factoryComponent = item.AddComponent<FactoryType>(CId.Factory);
            factoryComponent.type = FactoryType.SPIDER;


            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Covers);
            } else {
                AddHitpoints(hitpoints);
            }

            AddSerialization("types", "z");
            AddSerialization("hitpoints", hitpoints.ToString());
            InitializeHitpointsView(hitpoints);
            AddItemView("Prefabs/Game/Items/NetFactoryItemPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
        }

        /// <summary>
        /// Reached from InitCover with code "S" and placed on LayerId.Fields. It carries
        /// ClimberSpawning and PreventBossTargeting, has a screen position, and has no view,
        /// hitpoints or colour.
        /// </summary>
        public void InitSpawnClimberCover(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.SpawnClimberField);
            AddSerialization("types", "S");
            item.AddComponent(CId.ClimberSpawning);
            item.AddComponent(CId.PreventBossTargeting);
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();
        }

        /// <summary>
        /// Tape cover with the same hitpoints rule as the caged cover. It also has
        /// HittableByNeighbor and CoverConstrain and is recorded as "J".
        /// </summary>
        public void InitTapeCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "") {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Tape);
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();

            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.AlternativeHailstormTarget);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent<Score_Scale>(CId.Score_Scale);
            item.AddComponent(CId.CoverConstrain);

            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Covers);
            } else {
                AddHitpoints(hitpoints);
            }

            AddSerialization("types", "J");
            AddSerialization("hitpoints", hitpoints.ToString());
            InitializeHitpointsView(hitpoints);
            AddItemView("Prefabs/Game/Items/TapeItemPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
        }

        /// <summary>
        /// View-only effect entity with no ItemType, hitpoints, behaviour markers or serialization.
        /// </summary>
        public void InitColumnBursterEffect(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();

            AddItemView("Prefabs/Game/Items/ColumnBursterEffectPrefab");
        }

        /// <summary>
        /// Collectible drop whose type is chosen by the caller. It adds a BoardItemLayer sprite
        /// from GetEventSprite and scores settings.scoreObjectiveLayer. Unlike InitDroppingItem, no
        /// Appear event is queued. GetDroppingPrefabName names only Drop2 and Drop3, so event drop
        /// types get DroppingItemPrefab1.
        /// </summary>
        public void InitEventDroppingItem(Entity item, int index, ItemTypeId typeId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(typeId);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddScoreValue(settings.scoreObjectiveLayer);

            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Droppable);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Slipping);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.NoConverted);

            AddLayer(GetEventSprite(typeId), LayerId.Items);
            AddSerialization("types", GetEventSerialization(typeId));
            AddItemView(GetDroppingPrefabName(typeId));
            AddSound(CId.PlaySoundAtDroppableExit, AudioId.CollectBrooch);
        }

        /// <summary>
        /// EventDrop1 maps to "M". Every other id, including EventDrop2 and EventDrop3, falls to
        /// "!", the same token GetSerialization gives Drop1.
        /// </summary>
        string GetEventSerialization(ItemTypeId id) {
            switch(id) {
                case ItemTypeId.EventDrop1:
                    return "M";
                case ItemTypeId.EventDrop2:
                case ItemTypeId.EventDrop3:
                default:
                    return "!";
            }
        }

        /// <summary>
        /// Returns "event_currency" for every id.
        /// </summary>
        string GetEventSprite(ItemTypeId id) {
            switch(id) {
                case ItemTypeId.EventDrop1:
                    return "event_currency";
                case ItemTypeId.EventDrop2:
                case ItemTypeId.EventDrop3:
                default:
                    return "event_currency";
            }
        }

        /// <summary>
        /// Background field on the Fields layer with hitpoints, layer scoring and a Score_Scale.
        /// BackgroundField is the case that AddItemDelayDestroy raises by 0.5, so this entity waits
        /// longest before being destroyed. No serialization token is written.
        /// </summary>
        public void InitBackgroundField(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.BackgroundField);
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();

            item.AddComponent(CId.Dissolvable);
            // InitField passes only initFromLevelData, so when level data is not used the count
            // falls back to the default of 1.
            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Fields);
            } else {
                AddHitpoints(hitpoints);
            }

            InitializeHitpointsView(hitpoints);


            item.AddComponent(CId.LayerScoring);
            item.AddComponent<Score_Scale>(CId.Score_Scale);
            AddItemView("Prefabs/Game/Items/BackgroundFieldPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveBackground);
        }

        /// <summary>
        /// Converter cover. Its kind is the raw Covers "options" string, kept in ConverterType.id
        /// and also used as the key into ConverterTypeId.ConvterMap to build the prefab name.
        /// Hitpoints are always read from the level. It has no ItemType and therefore no
        /// DelayDestroy.
        /// </summary>
        public void InitConverterCover(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            item.AddComponent(CId.Converter);
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();
            item.AddComponent(CId.UntargetableByCompanion);
            var option = GetStringFromLevel(LayerId.Covers, "options", _index);
            var type = item.AddComponent<ConverterType>(CId.ConverterType);
            type.id = option;
            int hitpoints = AddHitpointsFromLevel(LayerId.Covers);
            AddSerialization("types", "V");
            AddSerialization("hitpoints", hitpoints.ToString());
            InitializeHitpointsView(hitpoints);
            // The map lookup uses the same option string stored above, so the cell must hold a key
            // that ConvterMap has.
            AddItemView("Prefabs/Game/Items/ConverterCover_" + ConverterTypeId.ConvterMap[option]);
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveBackground);
        }

        /// <summary>
        /// Creator field with hitpoints. Its Creator component is what CheckInitWithItemType tests
        /// when a window gem lies over this cell. Its "C" token is the same one InitCannon writes
        /// on the Items layer.
        /// </summary>
        public void InitCreatorFields(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Creator);
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();

            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.Creator);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent<Score_Scale>(CId.Score_Scale);

            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Fields);
            } else {
                AddHitpoints(hitpoints);
            }

            AddSerialization("types", "C");
            AddSerialization("hitpoints", hitpoints.ToString());
            InitializeHitpointsView(hitpoints);
            AddItemView("Prefabs/Game/Items/CreatorFieldPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCloud);
        }

        /// <summary>
        /// Placeholder for field code "-": the Empty type and a board position only, with no screen
        /// position, view or serialization.
        /// </summary>
        public void InitEmptyField(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Empty);
            AddBoardPosition(LayerId.Fields);
        }

        /// <summary>
        /// Enter marker on the Fields layer, recorded as "N", with the default background view.
        /// </summary>
        public void InitEnterField(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.EnterField);
            AddSerialization("types", "N");
            item.AddComponent(CId.Enter);
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();
            AddItemView("Prefabs/Game/Items/DefaultBackgroundField");
        }

        /// <summary>
        /// Exit marker recorded as "E". Unlike InitEnterField it has no ItemType, so it gets no
        /// DelayDestroy.
        /// </summary>
        public void InitExitField(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddSerialization("types", "E");
            item.AddComponent(CId.Exit);
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();
            AddItemView("Prefabs/Game/Items/ExitField");
        }

        /// <summary>
        /// Static background on the Fields layer using the "magnet_bg" sprite, passed with culling
        /// layer 9. It has no ItemType or serialization and uses the StaticBoardItem prefab.
        /// </summary>
        public void InitMagnetField(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();
            AddLayer("magnet_bg", LayerId.Fields, 9);

            AddItemView("Prefabs/Game/Items/StaticBoardItem");
        }

        /// <summary>
        /// Plain field for code "O": board position, screen position and the default background
        /// view only.
        /// </summary>
        public void InitNormalField(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();
            AddItemView("Prefabs/Game/Items/DefaultBackgroundField");
        }

        /// <summary>
        /// Pipe segment read entirely from Fields-layer cells. The "hitpoints" cell holds the pipe
        /// type. The "options" cell holds a direction, and for an entry pipe the "colors" cell
        /// holds a second one.
        /// </summary>
        public void InitPipeField(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddSerialization("types", "P");
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();

            // The raw string is kept as the prefab suffix, so "2" gives PipeField_2. int.Parse
            // turns the same string into pipeType and throws on a non-numeric cell.
            var pipeI = GetStringFromLevel(LayerId.Fields, "hitpoints", _index);
            var type = item.AddComponent<PipeType>(CId.Pipe);
            type.pipeType = int.Parse(pipeI);
            type.index = index;

            string option = GetStringFromLevel(LayerId.Fields, "options", _index);
            // An entry pipe takes fromDirection from options and toDirection from colors; any
            // other pipe takes only toDirection from options. On an entry pipe, an empty or "-"
            // colors cell logs an error and leaves toDirection unchanged.
            if(type.pipeType == (int)PipeType.Id.pipeEnter) {
                type.fromDirection = int.Parse(option);
                string direction = GetStringFromLevel(LayerId.Fields, "colors", _index);
                if(string.IsNullOrEmpty(direction) || direction == "-") {
                    Debug.LogError("Pipe Start has no to Direction " + direction);
                }else{
                    type.toDirection = int.Parse(direction);    
                }
                
            } else {
                type.toDirection = int.Parse(option);
            }

            // UpdatePipe goes on every pipe; PipeStart is added only for the entry type.
            item.AddComponent(CId.UpdatePipe);
            if(type.pipeType == (int)PipeType.Id.pipeEnter) {
                item.AddComponent(CId.PipeStart);
            }

            AddItemView("Prefabs/Game/Items/PipeField_" + pipeI);
        }

        /// <summary>
        /// Coloured switcher field recorded as "H". Like InitLock, it stores its colour under
        /// CId.Lock_Color and reads it as an integer from the "options" cell, here on the Fields
        /// layer. The prefab is SwitcherField_ followed by the colour's sprite id.
        /// </summary>
        public void InitSwitcherField(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddSerialization("types", "H");
            item.AddComponent(CId.Switcher);
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();

            var itemColor = item.AddComponent<ItemColor>(CId.Lock_Color);
            itemColor.id = AddColorFromOption(LayerId.Fields);

            AddSerialization("colors", colors.GetColorCode(itemColor.id));
            string spriteId = colors.GetSpriteId(itemColor.id);

            AddItemView("Prefabs/Game/Items/SwitcherField_" + spriteId);
        }

        /// <summary>
        /// Entry field tied to a treasure box and recorded as "Q". Its "hitpoints" cell holds a
        /// single letter, which is turned into a zero-based box number.
        /// </summary>
        public void InitTreasureEnterField(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.TreasureEnterField);
            AddSerialization("types", "Q");
            item.AddComponent(CId.Enter);
            AddBoardPosition(LayerId.Fields);
            AddScreenPosition();
            AddItemView("Prefabs/Game/Items/DefaultBackgroundField");

            string id = GetStringFromLevel(LayerId.Fields, "hitpoints", _index);
            // Char.Parse needs a string of exactly one character and throws otherwise. The box
            // number is the letter's distance from 'a': "a" gives 0 and "c" gives 2.
            char firstChar = Char.Parse("a");
            char charID = Char.Parse(id);

            var treasure = item.AddComponent<TreasureBox>(CId.TreasrureBoxID);
            treasure.boxID = charID - firstChar;
        }

        /// <summary>
        /// Standard coloured gem. GetGemTypeID picks one ItemTypeId per colour, the colour goes
        /// into ItemColor and the "colors" code, a sprite layer comes from colors.GetSpriteId, and
        /// AddItemViewByColor chooses the prefab.
        /// </summary>
        public void InitNormalGem(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();

            var typeID = GetGemTypeID(colorId);
            AddItemType(typeID);
            item.AddComponent(CId.Normal_Gem);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreItem);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Charging);
            item.AddComponent(CId.Magnetic);
            item.AddComponent(CId.TargetableByBoss);
            item.AddComponent(CId.Infectable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;

            var spriteId = colors.GetSpriteId(colorId);
            AddLayer(spriteId, LayerId.Items);

            AddSerialization("types", "*");
            AddSerialization("colors", colors.GetColorCode(colorId));

            AddItemViewByColor(colorId);


        }

        /// <summary>
        /// Gives each of Color0 to Color5 its own prefab. Any other ColorId matches no case, so the
        /// gem gets no view.
        /// </summary>
        void AddItemViewByColor(ColorId colorId) {
            switch(colorId) {
                case ColorId.Color0:
                    AddItemView("Prefabs/Game/Items/NormalGemPrefab_Purple");
                    break;
                case ColorId.Color1:
                    AddItemView("Prefabs/Game/Items/NormalGemPrefab_Pink");
                    break;
                case ColorId.Color2:
                    AddItemView("Prefabs/Game/Items/NormalGemPrefab_Yellow");
                    break;
                case ColorId.Color3:
                    AddItemView("Prefabs/Game/Items/NormalGemPrefab_Red");
                    break;
                case ColorId.Color4:
                    AddItemView("Prefabs/Game/Items/NormalGemPrefab_Blue");
                    break;
                case ColorId.Color5:
                    AddItemView("Prefabs/Game/Items/NormalGemPrefab_Green");
                    break;
            }
        }

        /// <summary>
        /// Maps Color0 to Color5 one to one onto Gem_Color0 to Gem_Color5. Any other value keeps
        /// the starting Gem_Color0.
        /// </summary>
        ItemTypeId GetGemTypeID(ColorId color) {
            ItemTypeId id = ItemTypeId.Gem_Color0;
            switch(color) {
                case ColorId.Color0:
                    id = ItemTypeId.Gem_Color0;
                    break;
                case ColorId.Color1:
                    id = ItemTypeId.Gem_Color1;
                    break;
                case ColorId.Color2:
                    id = ItemTypeId.Gem_Color2;
                    break;
                case ColorId.Color3:
                    id = ItemTypeId.Gem_Color3;
                    break;
                case ColorId.Color4:
                    id = ItemTypeId.Gem_Color4;
                    break;
                case ColorId.Color5:
                    id = ItemTypeId.Gem_Color5;
                    break;
            }
            return id;
        }

        /// <summary>
        /// Coloured, swappable question item with one hitpoint and settings.scoreItem. It adds
        /// SpawnItem, PreventRainSpawning and NoChangeColor, and is recorded as "Q" with a colour
        /// code.
        /// </summary>
        public void InitQuestionBox(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Question);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreItem);
            AddMarkLevel(MarkLevelConstants.Question);

            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Charging);
            item.AddComponent(CId.Magnetic);
            item.AddComponent(CId.TargetableByBoss);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.SpawnItem);
            item.AddComponent(CId.PreventRainSpawning);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.NoChangeColor);
            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;
            item.AddComponent(CId.UpdateViewColor);
            AddItemView("Prefabs/Game/Items/QuestionBoxPrefab");

            AddSerialization("types", "Q");
            AddSerialization("colors", colors.GetColorCode(colorId));
        }

        /// <summary>
        /// Produces the same components, view and serialization as InitQuestionBox, in the same
        /// order.
        /// </summary>
        public void InitQuestionGem(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();
            
            AddItemType(ItemTypeId.Question);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreItem);
            AddMarkLevel(MarkLevelConstants.Question);

            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Charging);
            item.AddComponent(CId.Magnetic);
            item.AddComponent(CId.TargetableByBoss);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.SpawnItem);
            item.AddComponent(CId.PreventRainSpawning);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.NoChangeColor);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;
            item.AddComponent(CId.UpdateViewColor);
            AddItemView("Prefabs/Game/Items/QuestionBoxPrefab");

            AddSerialization("types", "Q");
            AddSerialization("colors", colors.GetColorCode(colorId));

        }

        /// <summary>
        /// Boost view entity. Only _item is set, so _index keeps the value from the previous Init;
        /// nothing here reads it. Arrow and Quoits each get a prefab, and any other ProjectileType
        /// gets no view.
        /// </summary>
        public void InitBoostItem(Entity item, ProjectileType type) {
            _item = item;
            Reset();

            if(type == ProjectileType.Arrow) {
                AddItemView("Prefabs/Game/Boosts/BoostViewArrow");
            } else if(type == ProjectileType.Quoits) {
                AddItemView("Prefabs/Game/Boosts/BoostViewQuoits");
            }
        }

        /// <summary>
        /// Same pattern as InitBoostItem with one fixed boost prefab; again only _item is set.
        /// </summary>
        public void InitBoostItem_5(Entity item) {
            _item = item;
            Reset();
            AddItemView("Prefabs/Game/Boosts/BoostView_5");
        }

        /// <summary>
        /// Sends a Covers-layer code to its Init method. The covers that take a count receive 1,
        /// which only matters when initFromLevelData is false. An unknown code matches no case, so
        /// the entity is left exactly as it was, not even reset.
        /// </summary>
        public void InitCover(Entity item, string type, int index, bool initFromLevelData) {
            switch(type) {
                case "U":
                    InitBricks(item, index, initFromLevelData, 1);
                    break;
                case "#":
                    InitCagedCover(item, index, initFromLevelData, 1);
                    break;
                case "Z":
                    InitNetCover(item, index, initFromLevelData, 1);
                    break;
                case "z":
                    InitNetFactoryCover(item, index, initFromLevelData, 1);
                    break;
                case "J":
                    InitTapeCover(item, index, initFromLevelData, 1);
                    break;
                case "-":
                    InitNoneItem(item, index, LayerId.Covers);
                    break;
                case "M":
                    InitMagnetCover(item, index);
                    break;
                case "p":
                    InitPortalEntrance(item, index, initFromLevelData);
                    break;
                case "P":
                    InitPortalExit(item, index, initFromLevelData);
                    break;
                case "S":
                    InitSpawnClimberCover(item, index);
                    break;
                case "y":
                    InitLock(item, index, initFromLevelData);
                    break;
                case "V":
                    InitConverterCover(item, index);
                    break;
            }
        }

        /// <summary>
        /// Empty slot for whichever layer the caller names. Besides Empty it carries Magnetic,
        /// HitStopping, DestroyStopping and Invisible, and it is recorded as "o". No screen
        /// position or view is added.
        /// </summary>
        public void InitEmptyItem(Entity item, int index, LayerId layerId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Empty);
            item.AddComponent(CId.Empty);
            item.AddComponent(CId.Magnetic);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.DestroyStopping);
            item.AddComponent(CId.Invisible);
            AddBoardPosition(layerId);
            AddSerialization("types", "o");
        }

        /// <summary>
        /// Sends a Fields-layer code to its Init method. Only "X" and "C" receive
        /// initFromLevelData, and an unknown code leaves the entity untouched.
        /// </summary>
        public void InitField(Entity item, string type, int index, bool initFromLevelData) {
            switch(type) {
                case "-":
                    InitEmptyField(item, index);
                    break;
                case "O":
                    InitNormalField(item, index);
                    break;
                case "A":
                    InitSpawningField(item, index);
                    break;
                case "X":
                    InitBackgroundField(item, index, initFromLevelData);
                    break;
                case "C":
                    InitCreatorFields(item, index, initFromLevelData);
                    break;
                case "E":
                    InitExitField(item, index);
                    break;
                case "N":
                    InitEnterField(item, index);
                    break;
                case "Q":
                    InitTreasureEnterField(item, index);
                    break;
                case "m":
                    InitMagnetField(item, index);
                    break;
                case "H":
                    InitSwitcherField(item, index);
                    break;
                case "P":
                    InitPipeField(item, index);
                    break;
            }
        }

        /// <summary>
        /// Marks a layer cell as holding nothing: the None type, a None component and a board
        /// position. InitCover and InitTutorial use it for "-".
        /// </summary>
        public void InitNoneItem(Entity item, int index, LayerId layerId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.None);
            item.AddComponent(CId.None);
            AddBoardPosition(layerId);
        }

        /// <summary>
        /// Sends tutorial-layer codes to their Init methods: "O" becomes a cover, "X" a blocker and
        /// "-" a None item; any other code does nothing.
        /// </summary>
        public void InitTutorial(Entity item, string type, int index) {
            switch(type) {
                case "O":
                    InitTutorialCover(item, index);
                    break;
                case "X":
                    InitTutorialBlocker(item, index);
                    break;
                case "-":
                    InitNoneItem(item, index, LayerId.Tutorial);
                    break;
            }
        }

        /// <summary>
        /// Converts an index to grid and screen coordinates, supplies scrollOffset for level
        /// lookups, and returns entities already placed on a layer.
        /// </summary>
        [Inject]
        public IBoard board { get; set; }

        /// <summary>
        /// Level data read through GetStringFromLevel. Its levelNum is logged when an integer cell
        /// fails to parse.
        /// </summary>
        [Inject]
        public ILevel level { get; set; }

        /// <summary>
        /// Tuning values used here: the score amounts, phaseCrossDuration, bombDestroysAllLayers,
        /// scoreUltraModifier and treasureBlood.
        /// </summary>
        [Inject]
        public ISettings settings { get; set; }

        /// <summary>
        /// Turns a LayerId into the layer name that the level data is keyed by.
        /// </summary>
        [Inject]
        public ILayerMap layerMap { get; set; }

        /// <summary>
        /// Signal that Reset dispatches with the current entity before an initializer adds its
        /// components.
        /// </summary>
        [Inject]
        public ResetItemSignal resetItem { get; set; }

        /// <summary>
        /// Turns a ColorId into the serialization code and the sprite id used in prefab names and
        /// layers.
        /// </summary>
        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public ICustomLevelDic customlevelDic { get; set; }

        /// <summary>
        /// Entity currently being built; every protected helper writes to it.
        /// </summary>
        Entity _item { get; set; }

        /// <summary>
        /// Grid index of _item. It is used for the board position, the screen position and every
        /// level lookup.
        /// </summary>
        int _index { get; set; }

        /// <summary>
        /// Each call also sets DelayDestroy, so giving an entity a type is also what gives it a
        /// destroy delay. Entities built without AddItemType have none.
        /// </summary>
        protected void AddItemType(ItemTypeId type) {
            _item.EnsureComponent<ItemType>(CId.ItemType).id = type;
            AddItemDelayDestroy(type);
        }

        protected void AddMarkLevel(int level) {
        }

        /// <summary>
        /// Starts from settings.phaseCrossDuration and adjusts it by type: BackgroundField adds
        /// 0.5, LineBomb subtracts 0.12, and RoundBomb or RainbowBomb subtract 0.02, clamped at
        /// zero. A base of 0.3 gives 0.8, 0.18 and 0.28. With a base of 0.1 a LineBomb gets 0
        /// rather than -0.02, and every other type keeps the base.
        /// </summary>
        protected void AddItemDelayDestroy(ItemTypeId type) {
            float duration = settings.phaseCrossDuration;

            switch(type) {
                case ItemTypeId.BackgroundField:
                    duration += 0.5f;
                    break;
                case ItemTypeId.LineBomb:
                    duration = Mathf.Max(0.0f, duration - 0.12f);
                    break;
                case ItemTypeId.RoundBomb:
                case ItemTypeId.RainbowBomb:
                    duration = Mathf.Max(0.0f, duration - 0.02f);
                    break;
            }

            _item.EnsureComponent<Delay>(CId.DelayDestroy).delay = duration;
        }

        /// <summary>
        /// Adds the count under CId.Hitpoints; InitLock keeps its count under CId.Lock_Hitpoints
        /// instead.
        /// </summary>
        protected void AddHitpoints(int amount) {
            var hitpoints = _item.AddComponent<Hitpoints>(CId.Hitpoints);
            hitpoints.amount = amount;
        }

        /// <summary>
        /// Only reads and casts the cell; callers store the ColorId themselves. An unparsable cell
        /// becomes (ColorId)0 through GetIntFromLevel's fallback.
        /// </summary>
        protected ColorId AddColorFromOption(LayerId layerID) {
            ColorId colorid = (ColorId)GetIntFromLevel(layerID, "options", _index);
            return colorid;
        }

        /// <summary>
        /// Reads the "hitpoints" cell of the given layer at _index and adds it as Hitpoints. It
        /// returns the number so callers reuse the same value for serialization and the view. A
        /// non-numeric cell gives 0.
        /// </summary>
        protected int AddHitpointsFromLevel(LayerId layerId) {
            int hitpoints = GetIntFromLevel(layerId, "hitpoints", _index);
            AddHitpoints(hitpoints);
            return hitpoints;
        }

        /// <summary>
        /// Records the layer and _index, which together place the entity in one cell of one board
        /// layer.
        /// </summary>
        protected void AddBoardPosition(LayerId layerId) {
            var boardPos = _item.AddComponent<BoardPosition>(CId.BoardPosition);
            boardPos.layerId = layerId;
            boardPos.index = _index;
        }

        /// <summary>
        /// Converts _index to grid x and y, then to screen coordinates. The screen y takes both
        /// grid y and grid x, so the vertical position can depend on the column.
        /// UpdateScreenPosition is added along with it.
        /// </summary>
        protected void AddScreenPosition() {
            var screenPos = _item.AddComponent<ScreenPosition>(CId.ScreenPosition);
            screenPos.x = board.GetScreenX(board.GetGridX(_index));
            screenPos.y = board.GetScreenY(board.GetGridY(_index), board.GetGridX(_index));
            _item.AddComponent(CId.UpdateScreenPosition);
        }

        /// <summary>
        /// Sets sprite id, layer and culling layer, default 0, on the BoardItemLayer component and
        /// ensures UpdateLayer is present.
        /// </summary>
        protected void AddLayer(string spriteId, LayerId layerId, int cullingLayer = 0) {
            var layer = _item.EnsureComponent<BoardItemLayer>(CId.BoardItemLayer);
            layer.id = layerId;
            layer.spriteId = spriteId;
            layer.cullingLayer = cullingLayer;
            _item.EnsureComponent(CId.UpdateLayer);
        }

        /// <summary>
        /// Multiplies as floats and then truncates toward zero. An amount of 33 with factor 1.5
        /// gives 49.5 and stores 49; the default factor of 1 keeps the amount unchanged.
        /// </summary>
        protected void AddScoreValue(int amount, float factor = 1.0f) {
            var score = _item.AddComponent<ScoringValue>(CId.ScoringValue);
            score.amount = (int)((float)amount * factor);
        }

        /// <summary>
        /// Writes one key of the entity's Serialization data. The initializers use "types" for the
        /// one-character code, "colors" for the colour code and "hitpoints" for the count as text.
        /// </summary>
        protected void AddSerialization(string key, string value) {
            var serlComponent = _item.EnsureComponent<Serialization>(CId.Serialization);
            serlComponent.data[key] = value;
        }

        /// <summary>
        /// Stores the prefab path on a ViewComponent and adds the AddItemView marker. With no
        /// argument the path is the StaticBoardItem prefab.
        /// </summary>
        protected void AddItemView(string prefabId = "Prefabs/Game/Items/StaticBoardItem") {
            var viewComponent = _item.AddComponent<ViewComponent>(CId.ViewComponent);
            viewComponent.prefabId = prefabId;
            _item.AddComponent(CId.AddItemView);
        }

        /// <summary>
        /// Adds an Idle event to the entity's ItemEvents list; the bomb and shooter initializers
        /// call it near the end of their setup.
        /// </summary>
        protected void RunIdleAnimation() {
            var itemEvents = _item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event idleEvent = new ItemEvents.Event() {
                id = ItemEventId.Idle
            };

            itemEvents.events.Add(idleEvent);
        }

        /// <summary>
        /// Adds a HitpointsChanged event whose current and starting values are both the given
        /// count, for example 3 and 3.
        /// </summary>
        protected void InitializeHitpointsView(int hitpoints) {
            Dictionary<string, object> options = new Dictionary<string, object>();
            options.Add("hitpoints", hitpoints);
            options.Add("hitpointsStart", hitpoints);

            var itemEvents = _item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event hitpointsUpdateEvent = new ItemEvents.Event() {
                id = ItemEventId.HitpointsChanged,
                options = options
            };

            itemEvents.events.Add(hitpointsUpdateEvent);
        }

        /// <summary>
        /// Finds a level cell by layer name, column and row, where the row adds board.scrollOffset.
        /// With grid y 3 and an offset of 10, row 13 is read. typeId picks which field of the cell
        /// to return, such as "options", "hitpoints" or "colors".
        /// </summary>
        protected string GetStringFromLevel(LayerId layerId, string typeId, int index) {
            string layerName = layerMap.Get(layerId);
            int gridX = board.GetGridX(index);
            int gridY = board.GetGridY(index) + board.scrollOffset;
            return level.GetFromLayer(layerName, typeId, gridX, gridY);
        }

        /// <summary>
        /// Convert.ToInt32 turns a null string into 0 and throws on text such as "-" or "a". The
        /// catch logs the level number and the text and then returns 0, so a bad cell reads as 0
        /// instead of stopping initialization.
        /// </summary>
        protected int GetIntFromLevel(LayerId layerId, string typeId, int index) {
            string s = GetStringFromLevel(layerId, typeId, index);
            try {
                return Convert.ToInt32(s);
            } catch(Exception) {
                Debug.Log("level Number " + level.levelNum + " info " + s);
            }
            return 0;
        }

        /// <summary>
        /// Dispatches resetItem with _item, so callers must assign _item before calling it.
        /// </summary>
        protected void Reset() {
            resetItem.Dispatch(_item);
        }

        /// <summary>
        /// The caller's component id, for example CId.PlaySoundAtLayerHit or
        /// CId.PlaySoundAtDroppableExit, is the slot the PlaySound component is added under; the
        /// audio id is stored on it.
        /// </summary>
        protected void AddSound(int componentId, AudioId audioId) {
            var playSound = _item.AddComponent<PlaySound>(componentId);
            playSound.audioId = audioId;
        }

        /// <summary>
        /// Adds a ScoreColor component holding the given colour.
        /// </summary>
        protected void AddScoreColor(Color color) {
            var com = _item.AddComponent<ScoreColor>(CId.ScoreColor);
            com.color = color;
        }

        /// <summary>
        /// Reads the Covers "options" cell at _index into a Connection component and returns the
        /// same string.
        /// </summary>
        protected string AddConnection() {
            string option = GetStringFromLevel(LayerId.Covers, "options", _index);

            var com = _item.AddComponent<Connection>(CId.Connection);
            com.id = option;

            return option;
        }

        /// <summary>
        /// Coloured key. Like a normal gem it is swappable, magnetic and targetable by the boss,
        /// but it adds Key, NoChangeColor and PreventRainSpawning. It is recorded as "y", the same
        /// code InitCover uses for a lock, and uses KeyPrefab_ followed by the colour's sprite id.
        /// </summary>
        public void InitKey(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Key);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreItem);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Charging);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.TargetableByBoss);
            item.AddComponent(CId.Magnetic);
            item.AddComponent(CId.Key);
            item.AddComponent(CId.NoChangeColor);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.PreventRainSpawning);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;
            var spriteId = colors.GetSpriteId(colorId);
            AddSerialization("types", "y");
            AddSerialization("colors", colors.GetColorCode(colorId));
            AddItemView("Prefabs/Game/Items/KeyPrefab_" + spriteId);
        }

        /// <summary>
        /// Bricks cover. Unlike the other covers with hitpoints, it adds its view and sound before
        /// the count and writes the "hitpoints" token last. Either way the final count is the one
        /// serialized and shown.
        /// </summary>
        public void InitBricks(Entity item, int index, bool initFromLevelData, int hitpoints = 1) {
            _item = item;
            _index = index;
            Reset();
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();
            AddItemType(ItemTypeId.Bricks);
            item.AddComponent(CId.Bricks);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.AlternativeHailstormTarget);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.BlockShootingAndExplosions);
            item.AddComponent(CId.CoverConstrain);
            AddSerialization("types", "U");
            AddItemView("Prefabs/Game/Items/BricksItemPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveBrick);
            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Covers);
            } else {
                AddHitpoints(hitpoints);
            }
            InitializeHitpointsView(hitpoints);
            AddSerialization("hitpoints", hitpoints.ToString());
        }

        /// <summary>
        /// Items-layer entity with Cream and a Factory component of type FactoryType.VIRAL. It is
        /// Blocking and Slippery and has no Hitpoints, ScoringValue or hitpoints view. It is
        /// recorded as "W".
        /// </summary>
        public void InitCreamFactoryItem(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.CreamFactory);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddSerialization("types", "W");

            item.AddComponent(CId.Cream);
            var factoryComponent = item.AddComponent<FactoryType>(CId.Factory);
            factoryComponent.type = FactoryType.VIRAL;
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.Slippery);
            item.AddComponent(CId.UntargetableByCompanion);
            AddItemView("Prefabs/Game/Items/CreamFactoryPrefab");
        }

        /// <summary>
        /// One-hitpoint cream cell with an orange ScoreColor, LayerScoring and Score_Scale, and no
        /// ScoringValue. It is recorded as "V", the same code InitCover uses for a converter cover.
        /// </summary>
        public void InitCreamItem(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Cream);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddSerialization("types", "V");
            AddHitpoints(1);
            AddScoreColor(Hex4Color.ORANGE);
            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.Cream);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.AlternativeHailstormTarget);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent<Score_Scale>(CId.Score_Scale);
            AddItemView("Prefabs/Game/Items/CreamItemPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveDirt);
        }

        /// <summary>
        /// Dirt on the Items layer. Unlike the blocking layered items it is Movable and Swappable.
        /// Hitpoints follow the usual rule: the Items cell when initFromLevelData is set, otherwise
        /// the argument.
        /// </summary>
        public void InitDirtGem(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Dirt);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();

            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.AlternativeHailstormTarget);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent<Score_Scale>(CId.Score_Scale);

            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Items);
            } else {
                AddHitpoints(hitpoints);
            }
            InitializeHitpointsView(hitpoints);
            AddScoreColor(Hex4Color.ORANGE);
            AddSerialization("types", "d");
            AddSerialization("hitpoints", hitpoints.ToString());
            AddItemView("Prefabs/Game/Items/DirtPrefab");

            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveDirt);
        }

        /// <summary>
        /// Collectible drop whose type is chosen by the caller. The token comes from
        /// GetSerialization and the prefab from GetDroppingPrefabName. An Appear event is added to
        /// ItemEvents. Unlike InitEventDroppingItem, no sprite layer is set.
        /// </summary>
        public void InitDroppingItem(Entity item, int index, ItemTypeId typeId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(typeId);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddScoreValue(settings.scoreObjectiveLayer);

            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Droppable);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Slipping);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.NoConverted);
            AddSerialization("types", GetSerialization(typeId));
            AddItemView(GetDroppingPrefabName(typeId));

            var itemEvents = _item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event dropEvent = new ItemEvents.Event() {
                id = ItemEventId.Appear
            };

            itemEvents.events.Add(dropEvent);
            AddSound(CId.PlaySoundAtDroppableExit, AudioId.CollectBrooch);
        }

        /// <summary>
        /// Drop2 gives "|", Drop3 gives ":", and every other id, including Drop1, gives "!".
        /// </summary>
        string GetSerialization(ItemTypeId id) {
            switch(id) {
                case ItemTypeId.Drop2:
                    return "|";
                case ItemTypeId.Drop3:
                    return ":";
                default:
                    return "!";
            }
        }

        /// <summary>
        /// Drop2 and Drop3 have their own sprite ids; every other id falls back to "drop1".
        /// </summary>
        string GetSprite(ItemTypeId id) {
            switch(id) {
                case ItemTypeId.Drop2:
                    return "drop2";
                case ItemTypeId.Drop3:
                    return "drop3";
                default:
                    return "drop1";
            }
        }

        /// <summary>
        /// Only Drop2 and Drop3 have their own prefabs. Every other id, including the event and
        /// treasure box drop types passed by other initializers, gets DroppingItemPrefab1.
        /// </summary>
        string GetDroppingPrefabName(ItemTypeId id) {
            switch(id) {
                case ItemTypeId.Drop2:
                    return "Prefabs/Game/Items/DroppingItemPrefab2";
                case ItemTypeId.Drop3:
                    return "Prefabs/Game/Items/DroppingItemPrefab3";
                default:
                    return "Prefabs/Game/Items/DroppingItemPrefab1";
            }
        }

        /// <summary>
        /// Blocking layered item on the Items layer that also has BlockShootingAndExplosions.
        /// Hitpoints come from the Items cell or the argument, and it is recorded as "i".
        /// </summary>
        public void InitIcanItem(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1) {
            _item = item;
            _index = index;
            AddItemType(ItemTypeId.Ican);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();

            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.AlternativeHailstormTarget);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.BlockShootingAndExplosions);
            item.AddComponent<Score_Scale>(CId.Score_Scale);
            AddScoreColor(Hex4Color.ORANGE);
            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Items);
            } else {
                AddHitpoints(hitpoints);
            }
            AddSerialization("types", "i");
            AddSerialization("hitpoints", hitpoints.ToString());
            InitializeHitpointsView(hitpoints);
            AddItemView("Prefabs/Game/Items/IcanPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveFishCan);
        }

        /// <summary>
        /// Same components as InitIcanItem apart from BlockShootingAndExplosions. It is recorded as
        /// "=" with its own prefab and plays the same sound.
        /// </summary>
        public void InitLayeredItem(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1) {
            _item = item;
            _index = index;
            AddItemType(ItemTypeId.Layered);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();

            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.AlternativeHailstormTarget);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent<Score_Scale>(CId.Score_Scale);
            AddScoreColor(Hex4Color.ORANGE);
            if(initFromLevelData) {
                hitpoints = AddHitpointsFromLevel(LayerId.Items);
            } else {
                AddHitpoints(hitpoints);
            }
            AddSerialization("types", "=");
            AddSerialization("hitpoints", hitpoints.ToString());
            InitializeHitpointsView(hitpoints);
            AddItemView("Prefabs/Game/Items/FishcanPrefab");
            AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveFishCan);

        }

        /// <summary>
        /// Blocking stone with DestroyStopping and BlockShootingAndExplosions, recorded as "T". It
        /// has no hitpoints, score or hit sound.
        /// </summary>
        public void InitStone(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.Stone);
            AddMarkLevel(MarkLevelConstants.Stone);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.BlockShootingAndExplosions);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.DestroyStopping);
            AddSerialization("types", "T");
            AddItemView("Prefabs/Game/Items/StonePrefab");
        }

        /// <summary>
        /// Stone whose bomb kind comes from the Items "options" cell, compared against the
        /// StoneBombTypeID constants. The ItemType, the behaviour component and the view are added
        /// only inside the matching branch. An options value that matches none leaves the entity
        /// without an ItemType, DelayDestroy or view.
        /// </summary>
        public void InitStoneBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();

            item.AddComponent(CId.StoneBomb);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.BlockShootingAndExplosions);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.DestroyStopping);
            item.AddComponent(CId.CanExploding);

            string stoneID = GetStringFromLevel(LayerId.Items, "options", index);
            // Bullet and Bomb share the StoneLineBombPrefab path. Bomb and DoubleBomb use radius 1
            // and 2 and follow settings.bombDestroysAllLayers.
            if(StoneBombTypeID.Bullet == stoneID) {
                item.AddComponent(CId.BulletShooting);
                AddItemType(ItemTypeId.StoneBomb_Bullet);
                AddItemView("Prefabs/Game/Items/Bomb/StoneLineBombPrefab");
            } else if(StoneBombTypeID.Bomb == stoneID) {
                AddItemType(ItemTypeId.StoneBomb_Bomb);
                var exploding = item.AddComponent<Exploding>(CId.Exploding);
                exploding.radius = 1;
                exploding.amount = 1;
                exploding.destroyAllLayers = settings.bombDestroysAllLayers;
                AddItemView("Prefabs/Game/Items/Bomb/StoneLineBombPrefab");
            } else if(StoneBombTypeID.DoubleBomb == stoneID) {
                AddItemType(ItemTypeId.StoneBomb_DoubleBomb);
                var exploding = item.AddComponent<Exploding>(CId.Exploding);
                exploding.radius = 2;
                exploding.amount = 1;
                exploding.destroyAllLayers = settings.bombDestroysAllLayers;
                AddItemView("Prefabs/Game/Items/Bomb/StoneDoubleBombPrefab");
            } else if(StoneBombTypeID.DoubleRainbow == stoneID) {
                AddItemType(ItemTypeId.StoneBomb_DoubleRainbow);
                item.AddComponent(CId.ColorSweeping);
                AddItemView("Prefabs/Game/Items/Bomb/StoneDoubleRainbowPrefab");
            } else if(StoneBombTypeID.Rainbow == stoneID) {
                AddItemType(ItemTypeId.StoneBomb_Rainbow);
                item.AddComponent(CId.ColorSolving);
                AddItemView("Prefabs/Game/Items/Bomb/StoneRainbowPrefab");
            } else if(StoneBombTypeID.StarBullet == stoneID) {
                AddItemType(ItemTypeId.StoneBomb_StarBullet);
                item.AddComponent(CId.StarShooting);
                AddItemView("Prefabs/Game/Items/Bomb/StoneStarbombPrefab");
            } else if(StoneBombTypeID.TriBullet == stoneID) {
                AddItemType(ItemTypeId.StoneBomb_TriBullet);
                item.AddComponent(CId.BombShooting);
                AddItemView("Prefabs/Game/Items/Bomb/StoneTriLinebombPrefab");
            }
        }

        /// <summary>
        /// Portal end whose connection id is the option string. The string is read from the Covers
        /// "options" cell when initFromLevelData is set and taken from the argument otherwise. The
        /// same string is the prefab suffix, so "2" gives PortalEntrancePrefab_2, while the default
        /// empty option leaves the path ending in the underscore.
        /// </summary>
        public void InitPortalEntrance(Entity item, int index, bool initFromLevelData, string option = "") {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.PortalEntrance);
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();
            AddSerialization("types", "p");

            item.AddComponent(CId.PortalEntrance);
            item.AddComponent(CId.UntargetableByCompanion);

            if(initFromLevelData) {
                option = GetStringFromLevel(LayerId.Covers, "options", _index);
            }

            var com = _item.AddComponent<Connection>(CId.Connection);
            com.id = option;

            string prefabId = "Prefabs/Game/Items/PortalEntrancePrefab_" + option;
            AddItemView(prefabId);
        }

        /// <summary>
        /// Counterpart of InitPortalEntrance with the PortalExit marker and token "P". An entrance
        /// and an exit built with the same option get the same connection id.
        /// </summary>
        public void InitPortalExit(Entity item, int index, bool initFromLevelData, string option = "") {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.PortalExit);
            AddBoardPosition(LayerId.Covers);
            AddScreenPosition();
            AddSerialization("types", "P");

            item.AddComponent(CId.PortalExit);
            item.AddComponent(CId.UntargetableByCompanion);

            if(initFromLevelData) {
                option = GetStringFromLevel(LayerId.Covers, "options", _index);
            }

            var com = _item.AddComponent<Connection>(CId.Connection);
            com.id = option;

            string prefabId = "Prefabs/Game/Items/PortalExitPrefab_" + option;
            AddItemView(prefabId);
        }

        /// <summary>
        /// Coloured bomb with radius 1 and amount 1, NoChangeColor, and score settings.scoreBomb.
        /// Its sprite layer comes from GetColorLayerByID, and its prefab is the one the double and
        /// triple colour bombs also use. It is recorded as "b", like InitRoundBomb.
        /// </summary>
        public void InitColorBomb(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.ColorBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.NoChangeColor);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;

            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);

            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 1;
            exploding.amount = 1;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;
            item.AddComponent(CId.Activatable);

            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();

            var spriteId = GetColorLayerByID(colorId);
            AddLayer(spriteId, LayerId.Items);
            AddSerialization("types", "b");
            AddItemView("Prefabs/Game/Items/Bomb/ColorBombPrefab");
        }

        /// <summary>
        /// Gives a sprite id to each of Color0 to Color5. Any other ColorId returns an empty
        /// string, which AddLayer then stores as the sprite.
        /// </summary>
        string GetColorLayerByID(ColorId id) {
            switch(id) {
                case ColorId.Color0:
                    return "rainbow_color_purple";
                case ColorId.Color1:
                    return "pink";
                case ColorId.Color2:
                    return "tribullet_color_yellow";
                case ColorId.Color3:
                    return "star_color_red";
                case ColorId.Color4:
                    return "bullet_color_blue";
                case ColorId.Color5:
                    return "bomb_color_green";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Coloured line shooter typed LineBomb, so AddItemDelayDestroy shortens its destroy delay
        /// by 0.12. The caller's direction goes into ShootingDirection without a range check. It
        /// uses the tri-line prefab and is recorded as "s", like InitLineBomb.
        /// </summary>
        public void InitColorBullet(Entity item, int index, ColorId colorId, int direction) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.LineBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBullet);


            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.BulletShooting);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.NoChangeColor);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            item.AddComponent(CId.Activatable);

            var shootingDirection = item.AddComponent<ShootingDirection>(CId.ShootingDirection);
            shootingDirection.direction = direction;

            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            var spriteId = GetColorLayerByID(colorId);
            AddLayer(spriteId, LayerId.Items);
            AddSerialization("types", "s");
            AddItemView("Prefabs/Game/Items/Bomb/ColorTriLineBombPrefab");
        }

        /// <summary>
        /// Differs from InitColorBomb only in explosion radius 2 and token "B"; the ItemTypeId
        /// stays ColorBomb.
        /// </summary>
        public void InitColorDoubleBomb(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.ColorBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb);


            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.NoChangeColor);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;

            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);

            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 2;
            exploding.amount = 1;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;
            item.AddComponent(CId.Activatable);

            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            var spriteId = GetColorLayerByID(colorId);
            AddLayer(spriteId, LayerId.Items);
            AddSerialization("types", "B");
            AddItemView("Prefabs/Game/Items/Bomb/ColorBombPrefab");
        }

        /// <summary>
        /// Coloured ColorSolving item typed RainbowBomb, so its destroy delay is reduced by 0.02.
        /// It scores settings.scoreRainbow and is recorded as "r", like InitRainbow.
        /// </summary>
        public void InitColorRainbow(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.RainbowBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreRainbow);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.ColorSolving);
            item.AddComponent(CId.NoChangeColor);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;

            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            item.AddComponent(CId.Activatable);

            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            var spriteId = GetColorLayerByID(colorId);
            AddLayer(spriteId, LayerId.Items);
            AddSerialization("types", "r");
            AddItemView("Prefabs/Game/Items/Bomb/ColorRainbowPrefab");
        }

        /// <summary>
        /// Coloured star shooter. Its score is twice scoreBomb scaled by scoreUltraModifier: 50
        /// doubled to 100, times 1.5, gives 150. The sprite layer is the fixed "star_color_red"
        /// whatever colorId is, while colorId still goes into ItemColor.
        /// </summary>
        public void InitColorStar(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.StarBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.NoChangeColor);

            item.AddComponent(CId.StarShooting);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;

            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            item.AddComponent(CId.Activatable);

            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            AddLayer("star_color_red", LayerId.Items);
            AddSerialization("types", "S");
            AddItemView("Prefabs/Game/Items/Bomb/ColorStarBombPrefab");

        }

        /// <summary>
        /// Colour bomb with explosion radius 3 and token "h"; its ItemTypeId stays ColorBomb.
        /// </summary>
        public void InitColorThreeBomb(Entity item, int index, ColorId colorId) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.ColorBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb);


            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.NoChangeColor);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;

            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 3;
            exploding.amount = 1;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;

            item.AddComponent(CId.Activatable);

            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            var spriteId = GetColorLayerByID(colorId);
            AddLayer(spriteId, LayerId.Items);
            AddSerialization("types", "h");
            AddItemView("Prefabs/Game/Items/Bomb/ColorBombPrefab");
        }

        /// <summary>
        /// Score is scoreBomb plus scoreBullet, times scoreUltraModifier, then truncated: 50 plus
        /// 30 is 80, and times 1.5 gives 120. It has BombShooting, a ShootingDirection taken from
        /// the argument, and a fixed yellow sprite layer.
        /// </summary>
        public void InitColorTribullet(Entity item, int index, ColorId colorId, int direction) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.TriLineBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb + settings.scoreBullet, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.NoChangeColor);
            item.AddComponent(CId.BombShooting);

            var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
            itemColor.id = colorId;

            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            item.AddComponent(CId.Activatable);

            AddScoreColor(Hex4Color.PURPLE);
            var shootingDirection = item.AddComponent<ShootingDirection>(CId.ShootingDirection);
            shootingDirection.direction = direction;

            RunIdleAnimation();
            AddLayer("tribullet_color_yellow", LayerId.Items);
            AddSerialization("types", "Z");
            AddItemView("Prefabs/Game/Items/Bomb/ColorTriLineBombPrefab");
        }

        /// <summary>
        /// Uncoloured line bomb with AlwaysSwappable and AutoMerging. Its LineBomb type shortens
        /// the destroy delay by 0.12, and it is recorded as "s".
        /// </summary>
        public void InitLineBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.LineBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBullet);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.AutoMerging);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.BulletShooting);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();

            AddSerialization("types", "s");
            AddItemView("Prefabs/Game/Items/Bomb/LineBombPrefab");
        }

        /// <summary>
        /// Uncoloured ColorSolving item with AlwaysSwappable and AutoMerging. It is typed
        /// RainbowBomb, so the destroy delay drops by 0.02, and it is recorded as "r".
        /// </summary>
        public void InitRainbow(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.RainbowBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreRainbow);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.AutoMerging);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.ColorSolving);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);

            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            AddSerialization("types", "r");
            AddItemView("Prefabs/Game/Items/RainbowPrefab");
        }

        /// <summary>
        /// Explosion with radius 1 and amount 1 that follows settings.bombDestroysAllLayers. The
        /// RoundBomb type trims 0.02 from the destroy delay.
        /// </summary>
        public void InitRoundBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.RoundBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.AutoMerging);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 1;
            exploding.amount = 1;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;

            item.AddComponent(CId.Activatable);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();

            AddSerialization("types", "b");
            AddItemView("Prefabs/Game/Items/Bomb/RoundBombPrefab");
        }

        /// <summary>
        /// Same as InitRoundBomb except the Exploding amount is 2 instead of 1. Token and prefab
        /// are the same, so serialization does not keep the amount.
        /// </summary>
        public void InitSkillBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.RoundBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.AutoMerging);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 1;
            exploding.amount = 2;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;

            item.AddComponent(CId.Activatable);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();

            AddSerialization("types", "b");
            AddItemView("Prefabs/Game/Items/Bomb/RoundBombPrefab");
        }

        /// <summary>
        /// Builds the same components and values as InitRoundBomb, including amount 1.
        /// </summary>
        public void InitSkillBombOne(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.RoundBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.AutoMerging);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 1;
            exploding.amount = 1;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;

            item.AddComponent(CId.Activatable);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();

            AddSerialization("types", "b");
            AddItemView("Prefabs/Game/Items/Bomb/RoundBombPrefab");
        }


        /// <summary>
        /// Typed StarBomb, recorded as "S" and shown with the star prefab, but its shooting marker
        /// is CrossShooting rather than StarShooting. Its score is twice scoreBomb times
        /// scoreUltraModifier.
        /// </summary>
        public void InitSkillCrossLine(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.StarBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.CrossShooting);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);

            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            AddSerialization("types", "S");
            AddItemView("Prefabs/Game/Items/Bomb/StarBombPrefab");
        }

        /// <summary>
        /// DoubleRoundBomb with radius 2 and amount 2. InitSkillDoubleBomb is the same with amount
        /// 1, and both are recorded as "B".
        /// </summary>
        public void InitSkillDDBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.DoubleRoundBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 2;
            exploding.amount = 2;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();

            AddSerialization("types", "B");
            AddItemView("Prefabs/Game/Items/Bomb/DoubleBombPrefab");
        }

        /// <summary>
        /// DoubleRoundBomb with radius 2 and amount 1. InitDoubleRoundBomb adds AutoMerging to the
        /// same setup.
        /// </summary>
        public void InitSkillDoubleBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.DoubleRoundBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 2;
            exploding.amount = 1;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();

            AddSerialization("types", "B");
            AddItemView("Prefabs/Game/Items/Bomb/DoubleBombPrefab");
        }

        /// <summary>
        /// Treasure box carrying TreasureBoxPivot, which InitTreasureBoxPart cells lack. Its
        /// TreasureBlood count starts at settings.treasureBlood. It has HittableTreasureBox and
        /// SwapBlocking and no Hitpoints.
        /// </summary>
        public void InitTreasureBox(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.TreasureBox);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();

            var box = item.AddComponent<TreasureBlood>(CId.TreasureBox);
            box.count = settings.treasureBlood;

            item.AddComponent(CId.TreasureBoxPivot);
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HittableTreasureBox);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.UntargetableByCompanion);

            AddSerialization("types", "￥");

            AddItemView("Prefabs/Game/Items/TreasureBoxPrefab");
        }

        /// <summary>
        /// Drop tied to a treasure box. A boxID of 0 means the id is read from the level, so box 0
        /// can only come from the level cell; any other boxID is used directly.
        /// </summary>
        public void InitTreasureBoxDroppingItem(Entity item, int index, int boxID = 0, ItemTypeId itemTypeId = ItemTypeId.TreasureBoxDrop1) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(itemTypeId);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddScoreValue(settings.scoreObjectiveLayer);

            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Droppable);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Slipping);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.NoConverted);

            var treasure = item.AddComponent<TreasureBox>(CId.TreasrureBoxID);

            // The "hitpoints" cell holds one letter, for example "b", which gives 1. Char.Parse
            // throws if the cell is not exactly one character.
            if(boxID == 0) {
                string id = GetStringFromLevel(LayerId.Items, "hitpoints", _index);
                char firstChar = Char.Parse("a");
                char charID = Char.Parse(id);
                treasure.boxID = charID - firstChar;
            } else {
                treasure.boxID = boxID;
            }

            AddLayer(GetTreasureBoxSprite(itemTypeId), LayerId.Items);
            AddSerialization("types", GetTreasureBoxSerialization(itemTypeId));
            AddItemView(GetDroppingPrefabName(itemTypeId));
            AddSound(CId.PlaySoundAtDroppableExit, AudioId.CollectBrooch);
        }

        /// <summary>
        /// Each of TreasureBoxDrop1 to TreasureBoxDrop3 has its own sprite; any other id falls back
        /// to the first one.
        /// </summary>
        string GetTreasureBoxSprite(ItemTypeId id) {
            switch(id) {
                case ItemTypeId.TreasureBoxDrop1:
                    return "treasure_box_1";
                case ItemTypeId.TreasureBoxDrop2:
                    return "treasure_box_2";
                case ItemTypeId.TreasureBoxDrop3:
                    return "treasure_box_3";
                default:
                    return "treasure_box_1";
            }
        }

        /// <summary>
        /// Drop1 gives "t", Drop2 "p" and Drop3 "q", and any other id falls back to "t". The "p"
        /// token is also what InitCover maps to a portal entrance.
        /// </summary>
        string GetTreasureBoxSerialization(ItemTypeId id) {
            switch(id) {
                case ItemTypeId.TreasureBoxDrop1:
                    return "t";
                case ItemTypeId.TreasureBoxDrop2:
                    return "p";
                case ItemTypeId.TreasureBoxDrop3:
                    return "q";
                default:
                    return "t";
            }
        }

        /// <summary>
        /// Treasure box cell without TreasureBoxPivot or a TreasureBlood count. It is still typed
        /// TreasureBox and is recorded as "E".
        /// </summary>
        public void InitTreasureBoxPart(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.TreasureBox);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddSerialization("types", "E");
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HittableTreasureBox);
            item.AddComponent(CId.SwapBlocking);
            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.UntargetableByCompanion);
            AddItemView("Prefabs/Game/Items/TreasureBoxPartPrefab");
        }

        /// <summary>
        /// Tutorial-layer cell with InputBlocking and no view; InitTutorial uses it for "X".
        /// </summary>
        public void InitTutorialBlocker(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.TutorialBlocker);
            AddBoardPosition(LayerId.Tutorial);
            AddScreenPosition();

            item.AddComponent(CId.InputBlocking);
        }

        /// <summary>
        /// Tutorial cell with InputBlocking and a view. Its Opacity component requests alpha 0.7
        /// with a tween time of 0.5, and UpdateOpacity is ensured alongside it.
        /// </summary>
        public void InitTutorialCover(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.TutorialCover);
            AddBoardPosition(LayerId.Tutorial);
            AddScreenPosition();

            item.AddComponent(CId.InputBlocking);
            AddItemView("Prefabs/Game/Items/TutorialCoverPrefab");

            var fadeComponent = _item.AddComponent<Opacity>(CId.Opacity);
            fadeComponent.alpha = 0.7f;
            fadeComponent.tweenTime = 0.5f;
            _item.EnsureComponent(CId.UpdateOpacity);
        }

        /// <summary>
        /// ColorSweeping item scored at twice scoreRainbow times scoreUltraModifier. It is typed
        /// DoubleRainbow, which AddItemDelayDestroy leaves at the base delay, and it is recorded as
        /// "R".
        /// </summary>
        public void InitDoubleRainbow(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.DoubleRainbow);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreRainbow * 2, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.ColorSweeping);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();

            AddSerialization("types", "R");
            AddItemView("Prefabs/Game/Items/DoubleRainbowPrefab");
        }

        /// <summary>
        /// Same as InitSkillDoubleBomb plus AutoMerging: radius 2, amount 1 and token "B".
        /// </summary>
        public void InitDoubleRoundBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.DoubleRoundBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.AutoMerging);
            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 2;
            exploding.amount = 1;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();

            AddSerialization("types", "B");
            AddItemView("Prefabs/Game/Items/Bomb/DoubleBombPrefab");
        }

        public void InitRainBomb(Entity item, int index) {

        }

        public void InitRainBullet(Entity item, int index) {

        }

        /// <summary>
        /// Star shooter with AlwaysSwappable. Its score is twice scoreBomb times
        /// scoreUltraModifier, and it is recorded as "S".
        /// </summary>
        public void InitStarBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.StarBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.StarShooting);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            AddSerialization("types", "S");
            AddItemView("Prefabs/Game/Items/Bomb/StarBombPrefab");
        }

        /// <summary>
        /// Uncoloured tri-line shooter with BombShooting but no ShootingDirection. Its score is
        /// scoreBomb plus scoreBullet, times scoreUltraModifier, and it is recorded as "Z" with its
        /// own prefab.
        /// </summary>
        public void InitTriLineBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.TriLineBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb + settings.scoreBullet, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.BombShooting);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            AddSerialization("types", "Z");
            AddItemView("Prefabs/Game/Items/Bomb/TriLineBombPrefab");
        }

        /// <summary>
        /// Explosion with radius 3 typed TriRoundBomb. Its score is twice scoreBomb times
        /// scoreUltraModifier, and it is recorded as "h", like InitColorThreeBomb.
        /// </summary>
        public void InitTriRoundBomb(Entity item, int index) {
            _item = item;
            _index = index;
            Reset();
            AddItemType(ItemTypeId.TriRoundBomb);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            AddHitpoints(1);
            AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);

            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.Swappable);
            item.AddComponent(CId.AlwaysSwappable);
            item.AddComponent(CId.Movable);
            var exploding = item.AddComponent<Exploding>(CId.Exploding);
            exploding.radius = 3;
            exploding.amount = 1;
            exploding.destroyAllLayers = settings.bombDestroysAllLayers;
            item.AddComponent(CId.Activatable);
            item.AddComponent(CId.Climbable);
            item.AddComponent(CId.Eatable);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent(CId.CanExploding);
            item.AddComponent(CId.ActivateOnceOnHit);
            item.AddComponent(CId.ToActivateOnceOnHit);
            item.AddComponent(CId.DissolveAfterActivation);
            AddScoreColor(Hex4Color.PURPLE);
            RunIdleAnimation();
            AddSerialization("types", "h");
            AddItemView("Prefabs/Game/Items/Bomb/TriRoundBombPrefab");
        }

        /// <summary>
        /// Wheel whose colour count comes from the Items "hitpoints" cell when initFromLevelData is
        /// set, otherwise from the argument, which defaults to 6. The same count is passed to
        /// Wheel.Init and carried to the view in a SetColorCount event. An unparsable cell gives 0.
        /// </summary>
        public void InitWheel(Entity item, int index, bool initFromLevelData = false, int colorCount = 6) {
            _item = item;
            _index = index;
            AddItemType(ItemTypeId.Wheel);
            AddBoardPosition(LayerId.Items);
            AddScreenPosition();
            item.AddComponent(CId.Blocking);
            item.AddComponent(CId.HittableByNeighbor);
            item.AddComponent(CId.Dissolvable);
            item.AddComponent(CId.LayerScoring);
            item.AddComponent(CId.HitStopping);
            item.AddComponent(CId.UntargetableByCompanion);
            item.AddComponent<Score_Scale>(CId.Score_Scale);

            if(initFromLevelData) {
                // Reads with the index parameter; _index was set to the same value just above.
                colorCount = GetIntFromLevel(LayerId.Items, "hitpoints", index);
            }
            var wheel = item.AddComponent<Wheel>(CId.Wheel);
            wheel.Init(colorCount);

            var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event hitpointsUpdateEvent = new ItemEvents.Event() {
                id = ItemEventId.SetColorCount
            };
            hitpointsUpdateEvent.options["color_count"] = colorCount;

            itemEvents.events.Add(hitpointsUpdateEvent);

            AddSerialization("types", "w");
            AddItemView("Prefabs/Game/Items/WheelPrefab");
        }
    }
}
