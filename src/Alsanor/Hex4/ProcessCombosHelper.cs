using System;
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Resolves the combos of one cascade pass. Every combo cell is hit on all layers and its
    /// hittable neighbours are hit, so gems, the fields under them and neighbouring blockers are
    /// settled by ResolveDamageSystem in the following HandleItems phase. A combo long enough for
    /// a super gem dissolves its centre gem at once and leaves a CreatingSuperGem entity for
    /// CreateSuperGemsSystem. The round then goes on to the dissolve rendering.
    /// </summary>
    public class ProcessCombosHelper : IProcessCombosHelper
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public ICurrentMove move { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public IEntityCache entityCache { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

        [Inject]
        public ScoreComboHelper scoreCombo { get; set; }

        [Inject]
        public HitAllLayersHelper hitAllLayers { get; set; }

        [Inject]
        public HitNeighborsHelper hitNeighbors { get; set; }

        [Inject]
        public HitWheelHelper hitWheel { get; set; }

        [Inject]
        public HitBossHelper hitBoss { get; set; }

        [Inject]
        public RemoveAndScoreItemHelper removeAndScoreItem { get; set; }

        [Inject]
        public EnterRenderDissolvingSignal enterRenderDissolving { get; set; }

        /// <summary>
        /// The match lengths that create super gems (5 round bomb, 6 line bomb, 7 double bomb,
        /// 8 and more tri bomb) are set once per level, leaving out the level's prevented items.
        /// </summary>
        [PostConstruct]
        public void Init()
        {
            uiState.gameState.AddSuperBomb_3(level.preventItems);
        }

        /// <summary>
        /// delay holds the hit and dissolve animations of the combo cells back by the dissolve
        /// duration.
        /// </summary>
        public void Execute(IList<Combo> combs, bool delay = false)
        {
            float hitDelay = delay ? settings.dissolveDuration : 0f;

            passiveSkillDataPerRound_Game.ResetAtCombo();
            round.cascades++;

            // Only the first pass after a swap knows which cells the player moved.
            bool swapPass = round.lastActionType == LastActionType.Swap && roundStats.amountCascades <= 1;

            for (int i = 0; i < combs.Count; i++)
            {
                ProcessCombo(combs[i], swapPass, hitDelay);
            }

            PlayComboSound();

            enterRenderDissolving.Dispatch();
        }

        void ProcessCombo(Combo combo, bool swapPass, float hitDelay)
        {
            IList<int> indices = combo.items;
            ColorId color = board.GetItemAt(LayerId.Items, indices[0]).GetComponent<ItemColor>(CId.ItemColor).id;

            combo.moveDirection = swapPass ? board.GetDirection(move.origin, move.target) : 0;
            combo.center = FindCenter(combo, swapPass);

            bool createSuperGem = uiState.gameState.CanCreateSuperGems(indices.Count);
            if (createSuperGem)
            {
                int gemIndex = FindSuperGemIndex(combo);
                createSuperGem = gemIndex >= 0;
                if (createSuperGem)
                {
                    combo.center = gemIndex;
                }
            }

            // The whole combo score lands on the centre; read while the gems are on the board.
            scoreCombo.Execute(combo);

            for (int i = 0; i < indices.Count; i++)
            {
                hitAllLayers.Execute(indices[i], false, hitDelay);
            }

            hitNeighbors.Execute(indices, false, hitDelay);

            List<int> neighbors = itemHelper.FindHittableNeighbors(indices);
            if (neighbors.Count > 0)
            {
                hitWheel.Execute(new HitWheelData {
                    neighborIndices = neighbors,
                    comboIndices = indices,
                    hitColor = color
                }, hitDelay);
                // Each matched gem counts as one point of damage to an adjacent boss.
                hitBoss.Execute(neighbors, indices.Count, false, hitDelay);
            }

            if (createSuperGem)
            {
                CreateSuperGem(combo, color);
            }

            // Avatar buffs may turn the centre into a bomb, so they come after the hits.
            if (swapPass)
            {
                passiveSkillDataPerRound_Game.UpdateFirstCombo(combo);
            }
            else
            {
                passiveSkillDataPerRound_Game.UpdateCombo(combo);
            }
        }

        /// <summary>
        /// The swapped cell when the combo contains it, otherwise the cell with the most combo
        /// neighbours (the first of equals). Cells whose gem is held by a cage come last, since
        /// the hit stays in the cage and the gem keeps its score.
        /// </summary>
        int FindCenter(Combo combo, bool swapPass)
        {
            IList<int> indices = combo.items;
            if (swapPass)
            {
                if (indices.Contains(move.target) && IsFree(move.target))
                {
                    return move.target;
                }
                if (indices.Contains(move.origin) && IsFree(move.origin))
                {
                    return move.origin;
                }
            }
            int center = FindMostCentral(indices, IsFree);
            return center >= 0 ? center : FindMostCentral(indices, index => true);
        }

        /// <summary>
        /// The super gem replaces a plain gem: the centre if it is one, else the most central
        /// plain gem; -1 when the combo holds none.
        /// </summary>
        int FindSuperGemIndex(Combo combo)
        {
            if (IsFreeNormalGem(combo.center))
            {
                return combo.center;
            }
            return FindMostCentral(combo.items, IsFreeNormalGem);
        }

        int FindMostCentral(IList<int> indices, Predicate<int> accept)
        {
            int result = -1;
            int maxNeighbors = -1;
            for (int i = 0; i < indices.Count; i++)
            {
                if (!accept(indices[i]))
                {
                    continue;
                }
                int amount = CountComboNeighbors(indices, indices[i]);
                if (amount > maxNeighbors)
                {
                    maxNeighbors = amount;
                    result = indices[i];
                }
            }
            return result;
        }

        int CountComboNeighbors(IList<int> indices, int index)
        {
            int amount = 0;
            IList<int> neighbors = board.GetNeighborIndices(index);
            for (int i = 0; i < neighbors.Count; i++)
            {
                if (indices.Contains(neighbors[i]))
                {
                    amount++;
                }
            }
            return amount;
        }

        bool IsFree(int index)
        {
            return !itemHelper.IsBlocked(index);
        }

        bool IsFreeNormalGem(int index)
        {
            return IsFree(index) && board.GetItemAt(LayerId.Items, index).HasComponent(CId.Normal_Gem);
        }

        /// <summary>
        /// The centre gem leaves the board now, scored and counted, with its view going after its
        /// destroy delay; this keeps its pending hit from being resolved onto the new super gem's
        /// cell. CreateSuperGemsSystem recycles the placeholder left in the cell.
        /// </summary>
        void CreateSuperGem(Combo combo, ColorId color)
        {
            Entity gem = board.GetItemAt(LayerId.Items, combo.center);
            gem.EnsureComponent(CId.Charge);
            removeAndScoreItem.Execute(gem, new RemoveAndScoreItemHelper.Options {
                removeView = true,
                spawnItem = false
            });

            Entity superGem = entityCache.CreateEntity();
            CreatingSuperGem creating = superGem.AddComponent<CreatingSuperGem>(CId.CreatingSuperGem);
            creating.count = combo.items.Count;
            creating.index = combo.center;
            creating.colorId = color;
            creating.direction = combo.moveDirection;
        }

        /// <summary>
        /// The first pass of a move plays the match sound, each cascade after it a higher one.
        /// </summary>
        void PlayComboSound()
        {
            switch (roundStats.amountCascades)
            {
                case 0:
                case 1:
                    audioService.Play(AudioId.Match, 0.26f, true);
                    break;
                case 2:
                    audioService.Play(AudioId.Cascade1, 0.26f, true);
                    break;
                case 3:
                    audioService.Play(AudioId.Cascade2, 0.26f, true);
                    break;
                case 4:
                    audioService.Play(AudioId.Cascade3, 0.26f, true);
                    break;
                default:
                    audioService.Play(AudioId.Cascade4, 0.26f, true);
                    break;
            }
        }
    }
}
