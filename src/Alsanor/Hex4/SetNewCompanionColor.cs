/*
 * Command that picks a new companion color and stores it in companion.currentColor. When the level
 * has color winning conditions, the color is drawn from their combined color lists. Otherwise it
 * is drawn from the distinct colors on the items layer, and if there are none it falls back to the
 * round's random color.
 */
using System;
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{

	public class SetNewCompanionColor : Command
	{

		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IColors colors { get; set; }

		[Inject]
		public IRound round{ get; set; }

		public override void Execute ()
		{
			ColorId newColor = round.GetRandomColor ();

			if (level.colorWinningConditions.Count > 0)
			{
				// get a random color from an current subobjective
				IList<ColorId> subObjectiveColors = new List<ColorId> ();

				// Duplicates are kept when the lists are flattened. For example, with conditions
				// [Color1, Color2] and [Color2], Color2 is picked two times in three.
				for (int i = 0; i < level.colorWinningConditions.Count; i++)
				{
					IList<ColorId> colors = level.colorWinningConditions [i].colors;
					for (int j = 0; j < colors.Count; j++)
					{
						subObjectiveColors.Add (colors [j]);
					}
				}

				newColor = subObjectiveColors.Random ();
			}
			else
			{
				// get a random color that is already on the board
				IList<ColorId> colorsOnBoard = new List<ColorId> ();
				foreach (Entity entity in board.FindItemsWithComponent(LayerId.Items, CId.ItemColor))
				{
					ColorId colorTarget = entity.GetComponent<ItemColor> (CId.ItemColor).id;
					if(!colorsOnBoard.Contains(colorTarget))
					{
						colorsOnBoard.Add(colorTarget);
					}
				}

				if (colorsOnBoard.Count > 0)
				{
					newColor = colorsOnBoard.Random();
				}
			}

			companion.currentColor = newColor;
		}
	}
}
