using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Entitas;
using Hex4Example;
using UnityEngine;
using Xunit;
using static Hex4.Tests.GameSession;

namespace Hex4.Tests
{
    /// <summary>
    /// Props used in a level from the skill bar, the buy pop-up for a prop not owned, the
    /// companion's charge and release, and a start booster. A new player holds one of every prop
    /// (GameInitMediator's first-start grant). Level 100001 has fixed colours; 100015 is the same
    /// board with a round bomb at 38 and a companion charged by one bomb.
    /// </summary>
    public class BoostTests
    {
        static IUser User
        {
            get { return ModelInstance.Instance.user; }
        }

        static Entity[] Items(GameMediator_UGUI game)
        {
            Entity[] items = new Entity[game.board.count];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = ItemAt(game, i);
            }
            return items;
        }

        static List<int> Changed(GameMediator_UGUI game, Entity[] before)
        {
            List<int> changed = new List<int>();
            for (int i = 0; i < before.Length; i++)
            {
                if (!ReferenceEquals(before[i], ItemAt(game, i)))
                {
                    changed.Add(i);
                }
            }
            return changed;
        }

        /// <summary>
        /// Runs frames while the prop's effect plays over the board (BoostEffectView_UGUI), until
        /// the boost has taken its target.
        /// </summary>
        static void WaitForEffect(GameMediator_UGUI game)
        {
            for (int i = 0; i < 300 && game.gamePhases.currentType == PhaseType.ActivatingBoost; i++)
            {
                Engine.Step(Host.FrameTime);
            }
        }

        static List<int> Damaged(GameMediator_UGUI game)
        {
            List<int> damaged = new List<int>();
            for (int i = 0; i < game.board.count; i++)
            {
                if (ItemAt(game, i).HasComponent(CId.Damage))
                {
                    damaged.Add(i);
                }
            }
            return damaged;
        }

        static HashSet<ColorId> GemColors(GameMediator_UGUI game)
        {
            HashSet<ColorId> colors = new HashSet<ColorId>();
            for (int i = 0; i < game.board.count; i++)
            {
                if (ItemAt(game, i).HasComponent(CId.Normal_Gem))
                {
                    colors.Add(ColorAt(game, i));
                }
            }
            return colors;
        }

        static List<int> Specials(GameMediator_UGUI game)
        {
            List<int> specials = new List<int>();
            for (int i = 0; i < game.board.count; i++)
            {
                if (ItemAt(game, i).HasComponent(CId.AlwaysSwappable))
                {
                    specials.Add(i);
                }
            }
            return specials;
        }

        /// <summary>
        /// The slot's prop enters boost targeting with its mask; the tapped cell is cleared and
        /// refilled, it scores, and the player holds one fewer, which the slot shows.
        /// </summary>
        [Fact]
        public void TileClearPropClearsTheTappedCellAndLowersTheCount()
        {
            BootToHomeMap();
            GameMediator_UGUI game = EnterLevel(100001);
            Assert.Equal(1, User.GetItemNum(ItemConstants.ITEM_ID_TILECLEAR));
            Entity[] before = Items(game);

            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "0");
            Assert.Equal(PhaseType.ActivatingBoost, game.gamePhases.currentType);
            Assert.Equal(BoostType.TileClear, game.boost.type);
            Assert.True(SkillBar.UseSkillMask.activeSelf);
            Tap(24);
            WaitForInput(game);

            Assert.Equal(new List<int> { 24 }, Changed(game, before).FindAll(i => i >= 24));
            Assert.Equal(ModelInstance.Instance.settings.scoreItem, game.score.amount);
            Assert.Equal(0, game.round.moves);
            Assert.Equal(0, User.GetItemNum(ItemConstants.ITEM_ID_TILECLEAR));
            Assert.Equal("0", SkillBar.propObjList[0].informTx.text);
            Assert.False(SkillBar.UseSkillMask.activeSelf);
        }

        /// <summary>
        /// The rocket hits the tapped cell and param_1 - 1 more cells at random. A prop pressed
        /// while the board plays out is refused and keeps its count.
        /// </summary>
        [Fact]
        public void RocketPropHitsTheTappedCellAndTwoMoreAndAPropPressedMeanwhileIsRefused()
        {
            BootToHomeMap();
            GameMediator_UGUI game = EnterLevel(100001);

            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "1");
            Assert.Equal(BoostType.ActivateRocket, game.boost.type);
            Tap(24);
            WaitForEffect(game);

            List<int> damaged = Damaged(game);
            Assert.Equal(3, damaged.Count);
            Assert.Contains(24, damaged);
            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "2");
            Assert.Equal(BoostType.ActivateRocket, game.boost.type);
            Assert.False(SkillBar.UseSkillMask.activeSelf);
            WaitForInput(game);
            Assert.Equal(1, User.GetItemNum(ItemConstants.ITEM_ID_MAGNETO));
            Assert.Equal(0, User.GetItemNum(ItemConstants.ITEM_ID_ACTIVATEROCKET));
            Assert.True(game.score.amount >= 3 * ModelInstance.Instance.settings.scoreItem);
        }

        /// <summary>
        /// The magnet, a companion-type boost, pulls the gems of the tapped gem's colour into the
        /// cells around it. Cancelling it first returns to input and spends nothing.
        /// </summary>
        [Fact]
        public void MagnetPropPullsTheTappedColourAroundTheCellAndCancelSpendsNothing()
        {
            BootToHomeMap();
            GameMediator_UGUI game = EnterLevel(100001);
            ColorId color = ColorAt(game, 24);

            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "2");
            Assert.Equal(PhaseType.ActivatingBoost, game.gamePhases.currentType);
            GameSession.Click("GameSkillView_UGUI.CancelSkillBt");
            Host.Wait(0.5f);
            Assert.Equal(PhaseType.ReceivingInput, game.gamePhases.currentType);
            Assert.False(SkillBar.UseSkillMask.activeSelf);
            Assert.Equal(1, User.GetItemNum(ItemConstants.ITEM_ID_MAGNETO));

            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "2");
            Assert.Equal(BoostType.Magneto, game.boost.type);
            Tap(24);
            WaitForEffect(game);

            foreach (int neighbor in game.board.GetNeighborIndices(24))
            {
                Assert.Equal(color, ColorAt(game, neighbor));
            }
            WaitForInput(game);
            Assert.Equal(0, User.GetItemNum(ItemConstants.ITEM_ID_MAGNETO));
        }

        /// <summary>
        /// The magnet loses no gem when its search restarts from a cell a restart already took.
        /// </summary>
        [Fact]
        public void MagnetPropLosesNoGemWhenItsSearchRestartsFromATakenCell()
        {
            BootToHomeMap();
            GameMediator_UGUI game = EnterLevel(100001);
            // Only the tapped cell and the adjacent gems 10 and 11, two rings out, take a gem: the
            // search restarts from 10, which takes 11 too, and then from 11.
            for (int i = 0; i < game.board.count; i++)
            {
                if (i != 24 && i != 10 && i != 11)
                {
                    ItemAt(game, i).RemoveComponent(CId.Magnetic);
                }
            }
            ColorId color = ColorAt(game, 24);
            int gems = Enumerable.Range(0, game.board.count).Count(i => ColorAt(game, i) == color);

            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "2");
            Tap(24);
            WaitForEffect(game);

            Assert.Equal(gems, Enumerable.Range(0, game.board.count).Count(i => ColorAt(game, i) == color));
        }

        /// <summary>
        /// The paint needs no target: the auto button picks one, and the gems of two colours take
        /// a third colour.
        /// </summary>
        [Fact]
        public void PaintPropUsedAutomaticallyRecoloursTwoColours()
        {
            BootToHomeMap();
            GameMediator_UGUI game = EnterLevel(100001);
            int colors = GemColors(game).Count;

            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "3");
            Assert.Equal(BoostType.ChangeAllColor, game.boost.type);
            Assert.True(SkillBar.AutoBtObj.activeSelf);
            GameSession.Click("GameSkillView_UGUI.UseAuto");

            Assert.Equal(colors - 2, GemColors(game).Count);
            WaitForInput(game);
            Assert.Equal(0, User.GetItemNum(ItemConstants.ITEM_ID_CHANGEALLCOLOR));
        }

        /// <summary>
        /// A prop the player holds none of opens the buy pop-up; with the new-user gift's gems it
        /// is bought and used at once, and with the gems spent buying opens the not-enough pop-up.
        /// </summary>
        [Fact]
        public void PropNotOwnedIsBoughtWithGemsAndUsed()
        {
            BootToHomeMap();
            GameSession.Click("MapScreenView_UGUI.OnClickMailBt");
            Host.Wait(0.5f);
            GameSession.Click("MailItem_UGUI.OnClickReceiveReward");
            Host.Wait(0.5f);
            int price = ModelInstance.Instance.itemConfig.GetItemByID(ItemConstants.ITEM_ID_TILECLEAR).price;
            Assert.Equal(price, User.currency);
            GameMediator_UGUI game = EnterLevel(100001);
            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "0");
            Tap(24);
            WaitForInput(game);
            Assert.Equal(0, User.GetItemNum(ItemConstants.ITEM_ID_TILECLEAR));

            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "0");
            GamePropBuyView_UGUI buy = UIManager.GetUIComponent<GamePropBuyView_UGUI>();
            Assert.NotNull(buy);
            Assert.Equal(price.ToString(), buy.defaultBuyButton.textPrice.text);
            Assert.Equal(PhaseType.ReceivingInput, game.gamePhases.currentType);
            GameSession.Click("GamePropBuyView_UGUI.ClickBuyProp");
            Host.Wait(0.5f);
            Assert.Equal(0, User.currency);
            Assert.Equal(1, User.GetItemNum(ItemConstants.ITEM_ID_TILECLEAR));
            Assert.Equal(PhaseType.ActivatingBoost, game.gamePhases.currentType);
            Entity[] before = Items(game);
            Tap(31);
            WaitForInput(game);
            Assert.Contains(31, Changed(game, before));
            Assert.Equal(0, User.GetItemNum(ItemConstants.ITEM_ID_TILECLEAR));

            GameSession.Click("GameSkillView_UGUI.UseInLevelProp", "0");
            GameSession.Click("GamePropBuyView_UGUI.ClickBuyProp");
            Host.Wait(0.5f);
            Assert.NotNull(UIManager.GetUIComponent<NotEnoughView_UGUI>());
            Assert.Equal(0, User.GetItemNum(ItemConstants.ITEM_ID_TILECLEAR));
            Assert.Equal(PhaseType.ReceivingInput, game.gamePhases.currentType);
        }

        /// <summary>
        /// From level 6 on, for a player past level 5, bombs going off charge the companion
        /// through the fly-to-gauge animation; once full, its button places a rainbow bomb on a
        /// gem, which then merges, and the gauge empties.
        /// </summary>
        [Fact]
        public void BombChargesTheCompanionWhoseReleasePlacesARainbowBomb()
        {
            BootToHomeMap();
            for (int level = 1; level <= 5; level++)
            {
                User.SetLevelData(level, new LevelData(level, 3000, 1));
            }
            GameMediator_UGUI game = EnterLevel(100015);
            Assert.True(SkillBar.skillObj.activeSelf);
            Assert.False(SkillBar._isEnergStorageComplete);

            Tap(38);
            Tap(45);
            WaitForInput(game);

            Assert.Equal(CompanionState.Ready, game.companion.state);
            Assert.True(SkillBar._isEnergStorageComplete);
            Assert.True(SkillBar.skillReady.gameObject.activeSelf);
            List<int> specials = Specials(game);

            GameSession.Click("GameSkillView_UGUI.ReleaseEnergStorageSkill");
            Assert.Equal(PhaseType.ActivatingCompanion, game.gamePhases.currentType);
            for (int i = 0; i < 60 && Specials(game).Count == specials.Count; i++)
            {
                Engine.Step(Host.FrameTime);
            }
            List<int> placed = Specials(game).FindAll(i => !specials.Contains(i));
            Assert.Single(placed);
            Assert.Equal(ItemTypeId.RainbowBomb, TypeAt(game, placed[0]));
            WaitForInput(game);
            Assert.False(SkillBar._isEnergStorageComplete);
            Assert.NotEqual(CompanionState.Ready, game.companion.state);
        }

        /// <summary>
        /// Releasing the companion without a chosen cell ends even when no cell can be its target.
        /// </summary>
        [Fact]
        public void CompanionReleasedWithNoCellThatQualifiesDoesNotHang()
        {
            BootToHomeMap();
            for (int level = 1; level <= 5; level++)
            {
                User.SetLevelData(level, new LevelData(level, 3000, 1));
            }
            GameMediator_UGUI game = EnterLevel(100015);
            Tap(38);
            Tap(45);
            WaitForInput(game);
            Assert.Equal(CompanionState.Ready, game.companion.state);
            foreach (Entity item in Items(game))
            {
                if (item.HasComponent(CId.ItemColor))
                {
                    item.EnsureComponent(CId.SwapBlocking);
                }
            }

            // The release runs on another thread, so a search that never ends fails the wait.
            System.Threading.Tasks.Task release = System.Threading.Tasks.Task.Run(() =>
            {
                GameSession.Click("GameSkillView_UGUI.ReleaseEnergStorageSkill");
                for (int i = 0; i < 90; i++)
                {
                    Engine.Step(Host.FrameTime);
                }
            });
            Assert.True(release.Wait(20000));
        }

        /// <summary>
        /// The extra-moves start booster chosen in the pre-level pop-up is taken from the player
        /// and, once its icon has flown to the HUD, adds its moves; quitting before anything
        /// scored gives it back.
        /// </summary>
        [Fact]
        public void ExtraMovesStartBoosterAddsMovesAndQuittingUnscoredReturnsIt()
        {
            BootToHomeMap();
            IItem addStep = ModelInstance.Instance.itemConfig.GetItemByID(ItemConstants.ITEM_ID_ADDSTEP);
            GameMediator_UGUI game = EnterLevel(100001, 2);
            Assert.Equal(0, User.GetItemNum(addStep.id));
            int maxMoves = game.level.maxMoves;

            GameSession.WaitFor(() => game.round.maxMoves != maxMoves, 10f);
            Assert.Equal(maxMoves + addStep.param_1, game.round.maxMoves);
            Host.Wait(0.5f);
            Assert.Contains("stepTx: " + (maxMoves + addStep.param_1), Screen());

            // Quit from the pause view: what it raises once its close animation has played.
            GameSession.Click("GameSkillView_UGUI.GamePause");
            Host.Wait(0.5f);
            UIManager.GetUIComponent<GamePauseView_UGUI>().InvokeEvent(new UIViewArgs.ClosePauseViewWithQuitLevel());
            Host.Wait(1f);
            Assert.Equal(1, User.GetItemNum(addStep.id));
            Assert.Empty(Logged);
        }
    }
}
