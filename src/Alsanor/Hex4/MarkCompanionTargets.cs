/*
 * Marks the cells a companion cannot target before the player picks one, giving each such cell a
 * tutorial-layer overlay with input blocking. The base list comes from GetUntargetableIndicies,
 * which depends on the companion's skill. The switch on level.companionType then adjusts it:
 * trimming cells the companion can still reach, adding same-coloured items for ColorChanger, or
 * replacing the list outright. Types not named in the switch use the base list unchanged.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MarkCompanionTargets : Command
    {
        [Inject] public ILevel level { get; set; }

        [Inject] public ICompanion companion { get; set; }

		[Inject] public IBoard board { get; set; }

		[Inject] public IItemHelper itemHelper { get; set; }

        [Inject] public IItemFactory itemFactory { get; set; }

        [Inject] public IEntityCache repo { get; set; }

		[Inject] public ISkillDic skillDic { get; set; }

        /// <summary>
        /// The first layer that makes a cell untargetable adds it and breaks, so no cell is listed
        /// twice.
        /// </summary>
        List<LayerId> _layers = new List<LayerId> {LayerId.Items, LayerId.Covers, LayerId.Fields};

        public override void Execute()
        {
            List<int> itemIndicies = GetUntargetableIndicies();

            // Example: for ColorChanger with companion colour blue, every blue item joins the
            // list, since changing blue to blue does nothing.
            switch (level.companionType)
            {
                case CompanionTypeId.ColorChanger:
                    AddItemOfColor(companion.currentColor, itemIndicies);
                    break;
                case CompanionTypeId.ColorCollect:
				    RemoveCoverdGemsAndQuestion(itemIndicies);
                    break;
                case CompanionTypeId.ColorLimiter:
                    RemoveCoverdGems(itemIndicies);
                    break;
                case CompanionTypeId.S_ActivateForceBomb:
                case CompanionTypeId.S_ActivateForceRowBullet:
                    RemoveHitpointsGems(itemIndicies);
                    break;
                case CompanionTypeId.S_ActivateRocket:
                case CompanionTypeId.S_ActivateForceRocket:
                case CompanionTypeId.S_ActivateForceRocket_5:
                    // Rockets ignore the base list and dim only stop-destroying cells that are not
                    // empty fields.
                    itemIndicies.Clear();
                    itemIndicies = GetStopDestroyingIndex();
                    break;
                case CompanionTypeId.Snake_Up_Down:
                case CompanionTypeId.S_ActivateSuperBlackHole:
                case CompanionTypeId.Snake:
                    RemoveCoverdGems(itemIndicies);
                    break;
                case CompanionTypeId.S_ReplaceRoundBlueGem:
                case CompanionTypeId.S_ReplaceColumnBlueGem:
                    RemoveKeyLock(itemIndicies);
                    break;
				case CompanionTypeId.S_ActivateCannon_R:
                case CompanionTypeId.S_BombBoss:
                case CompanionTypeId.S_ReplaceQuestion:
				case CompanionTypeId.S_ReplaceChar:
                    // These types ignore the skill's selection value and use the plain
                    // untargetable scan.
                    itemIndicies = GetNormalUntargetableIndicies();
                    break;
            }
				
            // Runs for every type, including those the switch leaves untouched.
            FadeOutUntouchableItems(itemIndicies);
        }

		/// <summary>
		/// Collects cells that stop destruction, leaving out empty fields.
		/// </summary>
		List<int> GetStopDestroyingIndex()
		{
			var indices = new List<int>();
			for (int i = 0; i < board.count; i++)
			{
				if(itemHelper.IsStopDestroying( i) && !itemHelper.IsEmptyField(i))
				{
					indices.Add(i);
				}
			}

			return indices;
		}

        /// <summary>
        /// Uses the same scan as GetNormalUntargetableIndicies, but adds cells only when the
        /// skill's selection value is above zero. With zero or less, the list comes back empty.
        /// </summary>
        List<int> GetUntargetableIndicies()
        {
			int skillId = companion.skillID;
			ISkill skill = skillDic.getSkillByID (skillId);

            var indices = new List<int>();
            for (int i = 0; i < board.count; i++)
            {
                foreach (LayerId layer in _layers)
                {
                    Entity item = board.GetItemAt(layer, i);
                    // A visible item, cover or field flagged UntargetableByCompanion blocks the
                    // cell.
                    if (item.HasComponent(CId.UntargetableByCompanion) && !item.HasComponent(CId.Invisible))
					{
						// The break runs only when a cell is added, so without selection every
						// layer is still checked but nothing is recorded.
						if (skill.selection > 0) {
							indices.Add (i);
							break;
						}
                    }

                    // An invisible item counts as blocked when the field beneath it has a view.
                    if (layer == LayerId.Items && item.HasComponent(CId.Invisible))
                    {
                        Entity field = board.GetItemAt(LayerId.Fields, i);
                        if (field != null && field.HasComponent(CId.ViewComponent))
                        {
							if (skill.selection > 0) {
								indices.Add (i);
								break;
							}
                        }
                    }
                }
            }

            return indices;
        }

		List<int> GetNormalUntargetableIndicies()
		{
			var indices = new List<int>();
			for (int i = 0; i < board.count; i++)
			{
				foreach (LayerId layer in _layers)
				{
					Entity item = board.GetItemAt(layer, i);
					if (item.HasComponent(CId.UntargetableByCompanion) && !item.HasComponent(CId.Invisible))
					{
							indices.Add (i);
							break;
					}

					if (layer == LayerId.Items && item.HasComponent(CId.Invisible))
					{
						Entity field = board.GetItemAt(LayerId.Fields, i);
						if (field != null && field.HasComponent(CId.ViewComponent))
						{
								indices.Add (i);
								break;
						}
					}
				}
			}

			return indices;
		}

        /// <summary>
        /// Adds cells not already listed whose item has the companion's current colour, since
        /// recolouring them would change nothing.
        /// </summary>
        void AddItemOfColor(ColorId color, List<int> untouchableIndicies)
        {
            for (int i = 0; i < board.count; i++)
            {
                Entity item = board.GetItemAt(LayerId.Items, i);
                if (untouchableIndicies.Contains(i))
                {
                    continue;
                }

                if (item.HasComponent(CId.ItemColor))
                {
                    var color2 = item.GetComponent<ItemColor>(CId.ItemColor).id;
                    if (color2 == companion.currentColor)
                    {
                        untouchableIndicies.Add(i);
                    }
                }
            }
        }

		void RemoveKeyLock(List<int> untouchableIndicies)
		{
				//ignore
		}

        /// <summary>
        /// Walks backwards so Remove keeps the unvisited entries in place. Cells that stop
        /// destruction or are cover-constrained stay dimmed; otherwise an Eatable item frees the
        /// cell.
        /// </summary>
        void RemoveCoverdGems(List<int> untouchableIndicies)
        {
            for (int i = untouchableIndicies.Count - 1; i >= 0; i--)
            {
                int index = untouchableIndicies[i];
                if (itemHelper.IsStopDestroying(index) || itemHelper.IsCoverConstrain(index))
                {
                    continue;
                }
                
                Entity item = board.GetItemAt(LayerId.Items, index);
                if (item.HasComponent(CId.Eatable))
                {
                    untouchableIndicies.Remove(index);
                }
            }
        }

        /// <summary>
        /// Works like RemoveCoverdGems, but a Question item also frees the cell. The Contains
        /// checks keep the second test from removing a cell the first test already freed.
        /// </summary>
        void RemoveCoverdGemsAndQuestion(List<int> untouchableIndicies)
        {
            for (int i = untouchableIndicies.Count - 1; i >= 0; i--)
            {
                int index = untouchableIndicies[i];
                if (itemHelper.IsStopDestroying(index) || itemHelper.IsCoverConstrain(index))
                {
                    continue;
                }

                Entity item = board.GetItemAt(LayerId.Items, index);
                if (item.HasComponent(CId.Eatable) && untouchableIndicies.Contains(index))
                {
                    untouchableIndicies.Remove(index);
                }

                var itemType = item.GetComponent<ItemType> (CId.ItemType);
                if (itemType != null && itemType.id == ItemTypeId.Question && untouchableIndicies.Contains (index))
                {
                    untouchableIndicies.Remove (index);
                }
            }
        }

        /// <summary>
        /// Frees cells whose item has Hitpoints, unless the cell stops destruction or its cover has
        /// Converter.
        /// </summary>
        void RemoveHitpointsGems(List<int> untouchableIndicies)
        {
            for (int i = untouchableIndicies.Count - 1; i >= 0; i--)
            {
                int index = untouchableIndicies[i];
                if (itemHelper.IsStopDestroying(index))
                {
                    continue;
                }

                Entity item = board.GetItemAt(LayerId.Items, index);
                Entity cover = board.GetItemAt(LayerId.Covers, index);
                if(cover.HasComponent(CId.Converter))
                {
                    continue;
                }

                if (item.HasComponent(CId.Hitpoints))
                {
                    untouchableIndicies.Remove(index);
                }
            }
        }

        /// <summary>
        /// A tutorial entity with the None component is treated as an empty slot. A new entity
        /// replaces it on the board before InitTutorial and InputBlocking are applied.
        /// </summary>
        void FadeOutUntouchableItems(List<int> untouchableIndicies)
        {
	        foreach (int index in untouchableIndicies)
	        {
		        Entity item = board.GetItemAt(LayerId.Items, index);
		        var bp = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
		        Entity tutorial = board.GetItemAt(LayerId.Tutorial, bp);

		        if (tutorial.HasComponent(CId.None))
		        {
			        tutorial = repo.CreateEntity();
			        board.SetItemAt(LayerId.Tutorial, tutorial, bp, false);
		        }

		        itemFactory.InitTutorial(tutorial, "O", bp);
		        tutorial.EnsureComponent(CId.InputBlocking);
	        }
        }
    }
}
