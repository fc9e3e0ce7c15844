using System;
using System.Collections.Generic;
using Alsanor.Hex4;
using calmefen;
using Entitas;
using Hex4Example;
using UnityEngine.UI;
using Xunit;
using static Hex4.Tests.GameSession;

namespace Hex4.Tests
{
    /// <summary>
    /// Levels started from the pre-level pop-up and played with the host's drag and tap. Levels
    /// 100001 and up are the test levels in normal_level_4.json; 100001 has fixed colours.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// The cells of the board below the spawning row that hold no item after a refill.
        /// </summary>
        static List<int> EmptyCells(GameMediator_UGUI game)
        {
            List<int> empty = new List<int>();
            foreach (int index in game.board.allIndices)
            {
                if (index >= game.board.width && game.board.IsOnBoard(index) && ItemAt(game, index).HasComponent(CId.Empty))
                {
                    empty.Add(index);
                }
            }
            return empty;
        }

        [Fact]
        public void LevelOneStartsFromItsPopUpAndADragScoresCostsAMoveAndRefills()
        {
            BootToHomeMap();
            int energyBefore = ModelInstance.Instance.user.energy;
            GameMediator_UGUI game = EnterLevel(1);

            int cost = ModelInstance.Instance.customLevelDic.GetItemByLevel(1).energy;
            Assert.Equal(energyBefore - cost, ModelInstance.Instance.user.energy);
            string hud = Screen();
            Assert.Contains("[GameHudView_UGUI]", hud);
            Assert.Contains("stepTx: 20", hud);
            Assert.Contains("scoreTx: 0", hud);
            Assert.Contains("targetTx0: 2500", hud);
            Assert.Null(UIManager.GetUIComponent<MapLevelStartView_UGUI>());

            // The move level 1's tutorial guides; it holds the others back.
            Drag(game, 29, 36);

            Assert.Equal(1, game.round.moves);
            Assert.True(game.score.amount > 0);
            Assert.Empty(EmptyCells(game));
            Host.Wait(1f);
            hud = Screen();
            Assert.Contains("stepTx: 19", hud);
            Assert.Contains("scoreTx: " + game.score.amount, hud);
            Assert.Contains("targetTx0: " + Math.Max(0, 2500 - game.score.amount), hud);
        }

        /// <summary>
        /// A new player's first map points at level 1 until its node is tapped, which opens the
        /// level, and not again. In level 1 the tutorial's first step shows its text and the
        /// helping hand and holds every move but the guided one; that move brings the second step,
        /// the next move ends the tutorial, and a replay shows none of it.
        /// </summary>
        [Fact]
        public void TheMapAndLevelOneTutorialsGuideANewPlayerOnce()
        {
            BootToHomeMap();
            UITutorialView_UGUI map = UIManager.GetUIComponent<UITutorialView_UGUI>();
            Assert.Contains("words: Welcome to Sweet Town!", Screen());
            Assert.NotNull(map.mask.GetComponentInChildren<TutorialHandView_UGUI>());
            LevelNode(1).GetComponent<Button>().onClick.Invoke();
            Host.Wait(1f);
            Assert.DoesNotContain("Welcome", Screen());
            Assert.Contains("[MapLevelStartView_UGUI]", Screen());

            Capture(Exceptions);
            GameMediator_UGUI game = EnterLevel();
            Assert.Contains("words: Swap these two pieces", Screen());
            Assert.True(game.tutorialView.helpingHand.gameObject.activeSelf);
            PossibleMove other = PossibleMoves(game).Find(m => m.move.origin % 7 != 1 && m.move.target % 7 != 1);
            Drag(game, other.move.origin, other.move.target);
            Assert.Equal(0, game.round.moves);
            Drag(game, 29, 36);
            Assert.Contains("words: Well done!", Screen());
            Assert.False(game.tutorialView.helpingHand.gameObject.activeSelf);
            PossibleMove next = PossibleMoves(game)[0];
            Drag(game, next.move.origin, next.move.target);
            Assert.DoesNotContain("Well done!", Screen());
            Assert.Contains("level_1", ModelInstance.Instance.user.tutorials);

            Click("GameSkillView_UGUI.GamePause");
            Host.Wait(1f);
            Click("GamePauseView_UGUI.QuiteGame");
            Host.Wait(2f);
            Click("DefeatView_UGUI.OnClickClose");
            Host.Wait(2f);
            Assert.DoesNotContain("Welcome", Screen());
            game = EnterLevel(1);
            Assert.DoesNotContain("TutorialGameView_UGUI", Screen());
            other = PossibleMoves(game).Find(m => m.move.origin % 7 != 1 && m.move.target % 7 != 1);
            Drag(game, other.move.origin, other.move.target);
            Assert.Equal(1, game.round.moves);
        }

        [Fact]
        public void SwapWithoutMatchIsRevertedAndCostsNoMove()
        {
            GameMediator_UGUI game = StartLevel(100001);
            Entity seven = ItemAt(game, 7);
            Entity eight = ItemAt(game, 8);

            Drag(game, 7, 8);

            Assert.Contains(PhaseType.RenderSnappingBack, Phases);
            Assert.Same(seven, ItemAt(game, 7));
            Assert.Same(eight, ItemAt(game, 8));
            Assert.Equal(0, game.round.moves);
            Assert.Equal(0, game.score.amount);
            Assert.Contains("stepTx: 20", Screen());
        }

        /// <summary>
        /// A combo scores its size squared times scoreComboItem; five gems leave a round bomb where
        /// the dragged gem landed, four leave no special.
        /// </summary>
        [Theory]
        [InlineData(14, 7, 4, false)]
        [InlineData(29, 22, 5, true)]
        public void FiveMatchCreatesARoundBombWhereTheGemLandedAndFourMatchNone(int origin, int target, int size, bool bomb)
        {
            GameMediator_UGUI game = StartLevel(100001);

            Drag(game, origin, target);

            Assert.Equal(size * size * ModelInstance.Instance.settings.scoreComboItem, game.score.amount);
            Assert.Equal(bomb, TypeAt(game, target) == ItemTypeId.RoundBomb);
            Assert.Equal(bomb, game.board.FindFirstItemWithComponent(LayerId.Items, CId.AlwaysSwappable) != null);
        }

        /// <summary>
        /// The four-gem combo of 25 -> 32 lets five gems of one colour fall together, which match
        /// in the next pass: that pass scores too and makes its own round bomb.
        /// </summary>
        [Fact]
        public void CascadeScoresAgain()
        {
            GameMediator_UGUI game = StartLevel(100001);
            int combo = ModelInstance.Instance.settings.scoreComboItem;

            Drag(game, 25, 32);

            Assert.True(game.score.amount >= 4 * 4 * combo + 5 * 5 * combo, "score " + game.score.amount);
            Assert.Equal(ItemTypeId.RoundBomb, TypeAt(game, 25));
            Assert.Equal(1, game.round.moves);
        }

        /// <summary>
        /// Level 100002 has a round bomb under a blocker: tapping it and then its neighbour swaps
        /// them and the bomb goes off; the cells it clears, the one under the blocker too, are
        /// refilled from the sides.
        /// </summary>
        [Fact]
        public void TappingABombAndItsNeighbourFiresItAndRefillFillsEveryReachableCell()
        {
            GameMediator_UGUI game = StartLevel(100002);
            Assert.Equal(ItemTypeId.RoundBomb, TypeAt(game, 38));

            Tap(38);
            Assert.Equal(PhaseType.ReceivingInput, game.gamePhases.currentType);
            Tap(45);
            WaitForInput(game);

            Assert.Null(game.board.FindFirstItemWithComponent(LayerId.Items, CId.AlwaysSwappable));
            Assert.Equal(1, game.round.moves);
            Assert.True(game.score.amount > 0);
            Assert.Equal(ItemTypeId.Blocking, TypeAt(game, 31));
            Assert.True(ItemAt(game, 38).HasComponent(CId.Normal_Gem));
            Assert.Empty(EmptyCells(game));
        }

        /// <summary>
        /// Hints are on once the level's start has looked for a tutorial, so the first hint comes
        /// with the second turn; the player follows it and gets a new one.
        /// </summary>
        [Fact]
        public void HintShowsAMoveAndIsRenewedAfterAKeptMove()
        {
            GameMediator_UGUI game = StartLevel(100001);
            IHint hint = game.resetHint.hint;
            Drag(game, 14, 7);

            PossibleMove first = hint.suggestedMove;
            Assert.NotNull(first);
            Assert.Contains(PossibleMoves(game), m => m.move.origin == first.move.origin && m.move.target == first.move.target);
            Assert.Equal(new[] { ItemAt(game, first.move.origin), ItemAt(game, first.move.target) }, hint.hintedItems);
            Host.Wait(4.5f);
            Assert.Equal(new[] { Math.Min(first.move.origin, first.move.target), Math.Max(first.move.origin, first.move.target) }, HintMarks());

            Drag(game, first.move.origin, first.move.target);

            PossibleMove next = hint.suggestedMove;
            Assert.Equal(2, game.round.moves);
            Assert.NotSame(first, next);
            Assert.Empty(HintMarks());
            Assert.Contains(PossibleMoves(game), m => m.move.origin == next.move.origin && m.move.target == next.move.target);
            Assert.Equal(new[] { ItemAt(game, next.move.origin), ItemAt(game, next.move.target) }, hint.hintedItems);
            Host.Wait(4.5f);
            Assert.Equal(new[] { Math.Min(next.move.origin, next.move.target), Math.Max(next.move.origin, next.move.target) }, HintMarks());
        }

        /// <summary>
        /// The board cells the screen marks with "*", the items playing their hint.
        /// </summary>
        static List<int> HintMarks()
        {
            List<int> marked = new List<int>();
            foreach (string line in Screen().Split('\n'))
            {
                int colon = line.IndexOf(':');
                int first;
                if (colon == 4 && int.TryParse(line.Substring(0, 4), out first))
                {
                    for (int x = 0; colon + 1 + 3 * x < line.Length; x++)
                    {
                        if (line[colon + 1 + 3 * x] == '*')
                        {
                            marked.Add(first + x);
                        }
                    }
                }
            }
            return marked;
        }

        /// <summary>
        /// Level 100014 has no spawning field and one move that leaves a board without moves; the
        /// gems are shuffled into one with a move and no combo.
        /// </summary>
        [Fact]
        public void BoardWithoutMovesIsShuffledIntoOneWithAMove()
        {
            GameMediator_UGUI game = StartLevel(100014);
            Dictionary<ColorId, int> colors = new Dictionary<ColorId, int>();
            foreach (int index in game.board.allIndices)
            {
                ItemColor color = ItemAt(game, index).GetComponent<ItemColor>(CId.ItemColor);
                if (color != null)
                {
                    colors[color.id] = (colors.ContainsKey(color.id) ? colors[color.id] : 0) + 1;
                }
            }
            colors[ColorId.Color0] -= 4;

            Drag(game, 4, 3);

            Assert.Contains(PhaseType.RenderResultingBoard, Phases);
            Assert.NotEmpty(PossibleMoves(game));
            List<Combo> combos = new List<Combo>();
            Prineza.LevelModelInstance.Instance.checkSwapping.findCombos.Execute(combos, game.board.allIndices, false);
            Assert.Empty(combos);
            Dictionary<ColorId, int> after = new Dictionary<ColorId, int>();
            foreach (int index in game.board.allIndices)
            {
                ItemColor color = ItemAt(game, index).GetComponent<ItemColor>(CId.ItemColor);
                if (color != null)
                {
                    after[color.id] = (after.ContainsKey(color.id) ? after[color.id] : 0) + 1;
                }
            }
            Assert.Equal(colors, after);
            Assert.All(new[] { 0, 1, 2, 3 }, i => Assert.True(ItemAt(game, i).HasComponent(CId.Empty)));
        }

        /// <summary>
        /// Cannon and question gems that take a random colour may take any of the six.
        /// </summary>
        [Fact]
        public void RandomGemColourCanBeAnyOfTheSix()
        {
            UnityEngine.Random.InitState(1);
            IColors colors = new Colors();
            HashSet<ColorId> drawn = new HashSet<ColorId>();
            for (int i = 0; i < 200; i++)
            {
                drawn.Add(colors.GetRandColor());
            }
            Assert.True(drawn.SetEquals(colors.allColors));
        }

        /// <summary>
        /// The obstacles of the shipped levels are hit by the matches next to them and count
        /// towards the level's goal on the HUD.
        /// </summary>
        [Theory]
        [InlineData(3, ItemTypeId.Dirt)]
        [InlineData(4, ItemTypeId.Caged)]
        [InlineData(5, ItemTypeId.BackgroundField)]
        public void ShippedObstaclesCountTowardsTheirGoal(int level, ItemTypeId obstacle)
        {
            GameMediator_UGUI game = StartLevel(level);
            int goal = game.level.typeWinningConditions[obstacle];
            Assert.Contains("targetTx0: " + goal, Screen());

            for (int i = 0; i < 10 && game.objectives.GetTypeCount(obstacle) == 0; i++)
            {
                PossibleMove move = PossibleMoves(game)[0];
                Drag(game, move.move.origin, move.move.target);
            }

            int hit = game.objectives.GetTypeCount(obstacle);
            Assert.True(hit > 0);
            Host.Wait(1f);
            Assert.Contains("targetTx0: " + Math.Max(0, goal - hit), Screen());
        }

        /// <summary>
        /// One test level per mechanic: boss, climbers, cream, spiders, cannons, pipes, magnets,
        /// switchers, wheels, drops and a treasure box play a few moves without an error.
        /// </summary>
        [Theory]
        [InlineData(100003)]
        [InlineData(100004)]
        [InlineData(100005)]
        [InlineData(100006)]
        [InlineData(100007)]
        [InlineData(100008)]
        [InlineData(100009)]
        [InlineData(100010)]
        [InlineData(100011)]
        [InlineData(100012)]
        [InlineData(100013)]
        public void MechanicLevelsPlayWithoutErrors(int level)
        {
            GameMediator_UGUI game = StartLevel(level, level);

            for (int i = 0; i < 4; i++)
            {
                PossibleMove move = PossibleMoves(game)[0];
                Drag(game, move.move.origin, move.move.target);
                Assert.Equal(PhaseType.ReceivingInput, game.gamePhases.currentType);
            }
            Assert.Equal(4, game.round.moves);
        }
    }
}
