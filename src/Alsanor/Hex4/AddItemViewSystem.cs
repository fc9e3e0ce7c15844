/*
 * Handles requests to add an item view. For each entity with a view component and an AddItemView
 * request, it dispatches the view component with a name suffix built from the board index. It then
 * clears the request and ensures a screen position update follows.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4 {

    public class AddItemViewSystem : Hex4System {

        [Inject]
        public AddViewComponentSignal addViewComponent {
            get;
            set;
        }

        protected override int[] GetTypeIds(){
            return new int[]{ CId.ViewComponent, CId.AddItemView };
        }

        protected override void Process(Entity item){
            BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);

            // Entities without a BoardPosition fall back to index 0, so their suffix is "_0". An
            // item at index 12 gets "_12".
            int position = 0;

            if (boardPosition != null) {
                position = boardPosition.index;
            }

            ViewComponent viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
            addViewComponent.Dispatch(viewComponent, "_" + position);
            item.RemoveComponent(CId.AddItemView);
            item.EnsureComponent(CId.UpdateScreenPosition);
        }
    }
}
