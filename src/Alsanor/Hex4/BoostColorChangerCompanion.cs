/*
 * Recolors the board to the boost's current color. When the tapped item's color differs from
 * boost.currentColor, every item of the tapped color takes the boost color and is flagged to
 * refresh its view, and setNewCompanionColor is dispatched. A tap on an empty or colorless cell,
 * or on one already in the boost color, does nothing.
 */
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostColorChangerCompanion : strange.extensions.command.impl.Command {
        public BoostColorChangerCompanion ()
        {
        }

        [Inject]
        public int index { get; set; }
        
        [Inject]
        public IBoard board { get; set; }
        
        [Inject]
        public IBoost boost { get; set; }
        
        [Inject]
        public IColors colors { get; set; }
        
        [Inject]
        public SetNewCompanionColorSignal setNewCompanionColor { get; set; }
        
        public override void Execute ()
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            if(item != null && item.HasComponent(CId.ItemColor)) {
                ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
                // The tapped color is kept in topColor before the loop, so the comparison keeps
                // using it while items change.
                ColorId topColor = itemColor.id;
                if (itemColor.id != boost.currentColor) {
                    for(int i=0; i<board.allIndices.Count; i++) {
                        Entity curItem = board.GetItemAt(LayerId.Items, i);     
                        ItemColor curColor = curItem.GetComponent<ItemColor>(CId.ItemColor);
                        if(curColor != null && curColor.id == topColor) {
                            curColor.id = boost.currentColor;
                            curItem.EnsureComponent(CId.UpdateViewColor);
                        }
                    }
                    itemColor.id = boost.currentColor;
                    item.EnsureComponent(CId.UpdateViewColor); 
                    setNewCompanionColor.Dispatch();   
                }
            }
        }
    }
}
