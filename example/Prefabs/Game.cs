using Alsanor.Hex4;
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the level: the Game prefab, the board and its items.
        /// </summary>
        static void RegisterGame()
        {
            Engine.RegisterPrefab("Prefabs/UI/UGUI/GameHudView_UGUI", BuildHud);
            Engine.RegisterPrefab("Prefabs/UI/UGUI/GameSkillView_UGUI", BuildSkillView);
            Engine.RegisterPrefab("Prefabs/UI/UGUI/ShowLevelTarget_UGUI", BuildShowLevelTarget);
            Engine.RegisterPrefab("Prefabs/UI/UGUI/TutorialGameView_UGUI", BuildTutorialGameView);
            Engine.RegisterPrefab("Prefabs/Game/Game", BuildGame);
            Engine.RegisterPrefab("Prefabs/Game/TouchCollider", go => go.AddComponent<TouchIndex>());
            Engine.RegisterPrefab("Prefabs/Game/BoardItemLayer", go => go.AddComponent<SpriteRenderer>());
            // The puzzle effects GameObjectAndAssetBundleManager pools, as "bundle/asset".
            Engine.RegisterPrefab("flyitem/FlyItem", go => go.AddComponent<Image>());
            Engine.RegisterPrefab("puzzle_target_erase/puzzle_target_erase", go => go.AddComponent<SkeletonGraphic>());
            Engine.RegisterPrefab("stage_combo/stage_combo", go => go.AddComponent<SkeletonGraphic>());
            foreach (string item in BoardItems)
            {
                Engine.RegisterPrefab("Prefabs/Game/Items/" + item, BuildItem);
            }
            foreach (string bomb in Bombs)
            {
                Engine.RegisterPrefab("Prefabs/Game/Items/Bomb/" + bomb, BuildBomb);
            }
        }

        /// <summary>
        /// The HUD: the score label, the three stars of the score bar and the goals.
        /// </summary>
        static void BuildHud(GameObject go)
        {
            GameHudView_UGUI view = go.AddComponent<GameHudView_UGUI>();
            view.scoreTx = Child(go, "scoreTx", typeof(Text), typeof(calmefen.NumberLoopScrollAction)).GetComponent<calmefen.NumberLoopScrollAction>();
            view.stars = new GameObject[3];
            for (int i = 0; i < view.stars.Length; i++)
            {
                view.stars[i] = Child(go, "star" + i, typeof(RectTransform));
                Child(view.stars[i], "notActive");
                Child(view.stars[i], "active");
            }
            view.levelConditions = Conditions(go);
            view.comboCount = Child(go, "comboCount");
            Child(view.comboCount, "Count", typeof(Text));
            view.comboText = Child(go, "comboText", typeof(Animation));
            Child(view.comboText, "Text", typeof(Text));
        }

        /// <summary>
        /// The bar under the board with the companion's skill button and the prop slots.
        /// </summary>
        static void BuildSkillView(GameObject go)
        {
            GameSkillView_UGUI view = go.AddComponent<GameSkillView_UGUI>();
            view.skillObj = Child(go, "skillObj", typeof(Button));
            PropBar(view);
        }

        /// <summary>
        /// The goals and start items shown at the start, which then fly to the HUD.
        /// </summary>
        static void BuildShowLevelTarget(GameObject go)
        {
            ShowLevelTarget_UGUI view = go.AddComponent<ShowLevelTarget_UGUI>();
            view.levelCondition = Conditions(go);
            StartItemShow(view);
        }

        /// <summary>
        /// The in-level tutorial's text: the words, typed out, on their panel.
        /// </summary>
        static void BuildTutorialGameView(GameObject go)
        {
            TutorialGameView_UGUI view = go.AddComponent<TutorialGameView_UGUI>();
            GameObject panel = Child(go, "panelWords", typeof(RectTransform));
            view.words = Child(panel, "words", typeof(RectTransform), typeof(Text), typeof(calmefen.LimitVisibleCharacters), typeof(calmefen.Typewriter)).GetComponent<Text>();
        }

        /// <summary>
        /// The level's root: the context view and the explosion timings, the board the items and
        /// touch colliders go under, the TmpGame pool holding the sprite layers, the registries
        /// the item views read, and the tutorial's helping hand, hidden until a step shows it.
        /// </summary>
        static void BuildGame(GameObject go)
        {
            go.tag = "Game";
            go.AddComponent<GameContextView>();
            go.AddComponent<ExplodingEffectTime>();
            Child(go, "Board", typeof(BoardView));
            GameObject pool = Child(go, "TmpGamePool", typeof(SpawnPool));
            pool.AddComponent<PoolPrefabs>().prefabs = new[] { "Prefabs/Game/BoardItemLayer" };
            Child(go, "SpriteRegistry", typeof(SpriteRegistry)).tag = "SpriteRegistry";
            Child(go, "AnimationRegistry", typeof(EffectRegistry)).tag = "AnimationRegistry";
            TutorialView tutorial = Child(go, "Tutorial").AddComponent<TutorialView>();
            tutorial.helpingHand = Child(tutorial.gameObject, "helpingHand", typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>();
            tutorial.helpingHand.gameObject.SetActive(false);
        }

        /// <summary>
        /// A board item: the piece whose first child holds the sprite layers and plays the item's
        /// clips; the hint clip loops until the item is set back to idle.
        /// </summary>
        static void BuildItem(GameObject go)
        {
            Animation animation = Child(go, "Sprites", typeof(Animation), typeof(DefaultBoardItemAnimation)).GetComponent<Animation>();
            foreach (string clip in ItemClips)
            {
                animation.AddClip(new AnimationClip { name = clip, wrapMode = clip == "onGem_hint" ? WrapMode.Loop : WrapMode.Default }, clip);
            }
        }

        /// <summary>
        /// A bomb also plays its effects; the last hurrah flies copies of it onto the board.
        /// </summary>
        static void BuildBomb(GameObject go)
        {
            BuildItem(go);
            go.AddComponent<ComponentEffectView>();
        }

        static readonly string[] ItemClips =
        {
            "onGem_bounce", "onGem_hint", "onGem_dissolve", "onGem_remove", "onGem_appear", "onGem_throw", "onGem_spiralIn",
            "onGem_swap_active", "onGem_swap_passive", "onGem_hit", "onGem_clamp", "onGem_pipe_in", "onGem_pipe_out"
        };

        static readonly string[] Bombs =
        {
            "ColorBombPrefab", "ColorRainbowPrefab", "ColorStarBombPrefab", "ColorTriLineBombPrefab", "DoubleBombPrefab",
            "LineBombPrefab", "LineBombPrefab_Horizontal", "RainbowBombPrefab", "RoundBombPrefab", "StarBombPrefab",
            "TriLineBombPrefab", "TriRoundBombPrefab", "StoneBombPrefab", "StoneDoubleBombPrefab", "StoneDoubleRainbowPrefab",
            "StoneLineBombPrefab", "StoneRainbowPrefab", "StoneStarbombPrefab", "StoneTriLinebombPrefab"
        };

        static readonly string[] BoardItems =
        {
            "BackgroundFieldPrefab", "BlackHolePrefab", "BlockBackgroundField", "BossPartPrefab", "BossPrefab",
            "BricksItemPrefab", "CagedItemPrefab", "CannonGemPrefab", "CannonPrefab", "CleanerPrefab", "ClimberPrefab",
            "ColumnBursterEffectPrefab", "CompanionColorCollectPrefab", "CreamFactoryPrefab", "CreamItemPrefab",
            "CreatorFieldPrefab", "DefaultBackgroundField", "DirtPrefab", "DoubleRainbowPrefab", "DroppingItemPrefab1",
            "DroppingItemPrefab2", "DroppingItemPrefab3", "ExitField", "FishcanPrefab", "IcanPrefab",
            "MagnetCoverItemPrefab", "NetFactoryItemPrefab", "NetItemPrefab", "NormalGemPrefab", "NormalGemPrefab_Blue",
            "NormalGemPrefab_Green", "NormalGemPrefab_Pink", "NormalGemPrefab_Purple", "NormalGemPrefab_Red",
            "NormalGemPrefab_Yellow", "PortalEntrancePrefab", "PortalExitPrefab", "QuestionBoxPrefab", "QuestionPrefab",
            "RainbowBulletPrefab", "RainbowPrefab", "SmallBlackHolePrefab", "SnakePrefab", "StaticBoardItem",
            "StonePrefab", "TapeItemPrefab", "TreasureBoxPartPrefab", "TreasureBoxPrefab", "TutorialCoverPrefab",
            "WheelPrefab", "WindowBackgroundField", "PipeField_1", "PipeField_2"
        };
    }

    /// <summary>
    /// What the SpawnPool's inspector list holds: the prefabs the pool makes pools for when it
    /// wakes.
    /// </summary>
    public class PoolPrefabs : MonoBehaviour
    {
        public string[] prefabs;

        void Awake()
        {
            SpawnPool pool = GetComponent<SpawnPool>();
            foreach (string path in prefabs)
            {
                pool.CreatePrefabPool(new PrefabPool(Resources.Load<GameObject>(path).transform));
            }
        }
    }
}
