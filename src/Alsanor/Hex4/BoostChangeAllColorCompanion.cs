/*
 * Recolors normal gems so that fewer colors remain on the board. Execute groups Normal_Gem items
 * that have ItemColor and ItemType by color, in the order the colors are first met. It then picks
 * one color at random and re-initialises every gem of up to two other colors as a normal gem of
 * the picked color. A board with one color or none is left unchanged.
 */
using System;
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4 {
    public class BoostChangeAllColorCompanion : strange.extensions.command.impl.Command {

        public BoostChangeAllColorCompanion () {
        }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        public override void Execute ()
        {
            //  get the random selected item, which shoud not change color
            Dictionary<ColorId, List<Entity>> leftItem = new Dictionary<ColorId, List<Entity>> ();
            List<ColorId> colorIds = new List<ColorId> ();
            List<int> requiredComponents = new List<int>(){CId.ItemColor, CId.ItemType};
            IEnumerable<Entity> gems = board.FindItemListWithComponent (LayerId.Items, requiredComponents);
            ItemColor itemColor = null;
            List<Entity> item = null;
            // Colors are listed in the order they first appear, and that order decides which
            // colors count as the first two below.
            foreach (Entity gem in gems) {
                if (gem.HasComponent(CId.Normal_Gem)) {
                    itemColor = gem.GetComponent<ItemColor> (CId.ItemColor);
                    if (colorIds.Contains (itemColor.id)) {
                        item = leftItem [itemColor.id];
                        item.Add (gem);
                    } else {
                        colorIds.Add (itemColor.id);
                        item = new List<Entity> ();
                        item.Add (gem);
                        leftItem [itemColor.id] = item;
                    }
                }
            }
            if (colorIds.Count > 1) {
                int index = UnityEngine.Random.Range (0, colorIds.Count-1);
                ColorId toRemove = colorIds [index];
                colorIds.Remove (toRemove);
                item = null;
                Entity itemToChange = null;
                // Only the first two colors left after the removal are converted; with [red, blue,
                // green, yellow] and blue picked, red and green gems become blue and yellow stays.
                for (int i=0; i<colorIds.Count && i<2; i++) {
                    ColorId id = colorIds [i];
                    item = leftItem [id];
                    for (int j=0; j<item.Count; j++) {
                        itemToChange = item [j];
                        BoardPosition boardPosComponent = itemToChange.GetComponent<BoardPosition> (CId.BoardPosition);
                        // Gems without a BoardPosition are left as they are.
                        if (boardPosComponent != null) {
                            itemFactory.InitNormalGem (itemToChange, boardPosComponent.index, toRemove);
                        }
                    }
                }
            }
        }
    }
}
