/*
 * Dims the cells a boost cannot act on and blocks input there. GetUntargetableIndicies picks each
 * cell whose item, cover or field is visible and untargetable by the companion, or whose item is
 * invisible over a field that has a view. The switch on boostType then adds or removes cells.
 * FadeOutUntouchableItems puts a tutorial overlay with input blocking on each cell that remains.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class BoostMarkCompanionTargets : Command
	{
		[Inject] public BoostType boostType { get; set; }

		[Inject] public ICompanion companion { get; set; }

		[Inject] public IBoard board { get; set; }

		[Inject] public IItemHelper itemHelper { get; set; }

		[Inject] public IItemFactory itemFactory { get; set; }

		[Inject] public IEntityCache repo { get; set; }

		/// <summary>
		/// Layers are checked per cell in this order. The first match adds the cell and stops the
		/// check, so a cell appears at most once.
		/// </summary>
		List<LayerId> _layers = new List<LayerId> { LayerId.Items, LayerId.Covers, LayerId.Fields };

		public override void Execute()
		{
			List<int> itemIndicies = GetUntargetableIndicies();

			switch (boostType)
			{
			    case BoostType.ColorChanger:
					// Items that already have the companion's colour cannot change, so they are
					// dimmed too.
					AddItemOfColor(companion.currentColor, itemIndicies);
				    break;
				case BoostType.ColorCollect:
			    case BoostType.ColorLimiter:
				    RemoveCoverdGems(itemIndicies);
			        break;
				case BoostType.S_ActivateForceBomb:
				case BoostType.S_ActivateForceRowBullet:
			        RemoveHitpointsGems(itemIndicies);
			        break;
				case BoostType.ActivateRocket:
				case BoostType.TileClear:
					// The computed list is replaced, so only stop-destroying cells are dimmed for
					// these boosts.
					itemIndicies.Clear();
					itemIndicies = itemHelper.GetStopDestroyingIndex();
					itemHelper.RemoveHitpointsOverHitpoints(itemIndicies);
			        break;
			}

			FadeOutUntouchableItems(itemIndicies);
		}

		List<int> GetUntargetableIndicies()
		{
			var indices = new List<int>();
			for (int i = 0; i < board.count; i++)
			{
				foreach (LayerId layer in _layers)
				{
					Entity item = board.GetItemAt(layer, i);
					if (item.HasComponent(CId.UntargetableByCompanion) && !item.HasComponent(CId.Invisible))
					{
						indices.Add(i);
						break;
					}

					if (layer == LayerId.Items && item.HasComponent(CId.Invisible))
					{
						Entity field = board.GetItemAt(LayerId.Fields, i);
						if (field != null && field.HasComponent(CId.ViewComponent))
						{
							indices.Add(i);
							break;
						}
					}
				}
			}

			return indices;
		}

		/// <summary>
		/// Adds each cell not yet listed whose item has the companion's current colour.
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

		/// <summary>
		/// Walks backwards so Remove does not shift unvisited entries. A cell is freed when only
		/// its cover blocks the companion and the item is visible and targetable; stop-destroying
		/// cells stay dimmed.
		/// </summary>
		void RemoveCoverdGems(List<int> untouchableIndicies)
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

				if (!item.HasComponent(CId.UntargetableByCompanion) && 
					cover.HasComponent(CId.UntargetableByCompanion) &&
					!item.HasComponent(CId.Invisible))
				{
					untouchableIndicies.Remove(index);
				}
			}
		}

		/// <summary>
		/// Frees cells whose item has Hitpoints, except stop-destroying cells; walks backwards for
		/// the same reason as above.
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

				if (item.HasComponent(CId.Hitpoints))
				{
					untouchableIndicies.Remove(index);
				}
			}
		}

		/// <summary>
		/// A tutorial slot holding the None component counts as empty, so a new entity is created
		/// and placed there before it is initialised.
		/// </summary>
		void FadeOutUntouchableItems(List<int> untouchableIndicies)
		{
			for (int i = 0; i < untouchableIndicies.Count; i++)
			{
				Entity item = board.GetItemAt(LayerId.Items, untouchableIndicies[i]);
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
