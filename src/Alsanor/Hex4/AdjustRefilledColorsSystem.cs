/*
 * Re-rolls the color of freshly refilled board items and, when the color actually changes, points
 * the view at the matching gem prefab and requests a new view. Every entity with Refilled passes
 * through here. Only items that have both a color and a board position, and have neither
 * TutorialColor nor NoChangeColor, are recolored. Refilled is removed in every case, so each
 * refill is handled once.
 */
using Entitas;
using UnityEngine;
namespace Alsanor.Hex4 {
    public class AdjustRefilledColorsSystem : Hex4System {

        [Inject]
        public IBoard board {
            get;
            set;
        }

        [Inject]
        public IRound round {
            get;
            set;
        }

        [Inject]
        public ITutorial tutorial {
            get;
            set;
        }

        [Inject]
        public IColors colors{get;set;}

		protected override int[] GetTypeIds(){
			return new int[] {CId.Refilled};
		}

		protected override void Process(Entity item){
			if (item.HasComponents (CId.ItemColor, CId.BoardPosition) && !item.HasComponent(CId.TutorialColor) && !item.HasComponent(CId.NoChangeColor)) {
                ColorId oldColor = item.GetComponent<ItemColor>(CId.ItemColor).id;
                ColorId color = round.GetRandomColor(false);
                // If the random draw repeats the old color, nothing else is touched and no view
                // rebuild is requested.
                if (oldColor != color) {
                    item.GetComponent<ItemColor>(CId.ItemColor).id = color;
                    item.EnsureComponent(CId.UpdateViewColor);
                    ViewComponent viewComponent = item.EnsureComponent<ViewComponent>(CId.ViewComponent);
                    viewComponent.prefabId = GetPrefabPath(color);
                    // AddItemView puts the entity into AddItemViewSystem's collection. That system
                    // dispatches the view and then asks for a screen position update.
                    item.AddComponent(CId.AddItemView);
                }
			}
			item.RemoveComponent (CId.Refilled);
		}


        /// <summary>
        /// Maps Color0 through Color5 to gem prefab resource paths. Any other value logs an error
        /// and yields no path.
        /// </summary>
        private string GetPrefabPath(ColorId colorId) {
            switch(colorId) {
                case ColorId.Color0:
                    return "Prefabs/Game/Items/NormalGemPrefab_Purple";
                case ColorId.Color1:
                    return "Prefabs/Game/Items/NormalGemPrefab_Pink";
                case ColorId.Color2:
                    return "Prefabs/Game/Items/NormalGemPrefab_Yellow";
                case ColorId.Color3:
                    return "Prefabs/Game/Items/NormalGemPrefab_Red";
                case ColorId.Color4:
                    return "Prefabs/Game/Items/NormalGemPrefab_Blue";
                case ColorId.Color5:
                    return "Prefabs/Game/Items/NormalGemPrefab_Green";
            }
            Debug.LogError("GetPrefabPath has no color" + colorId);
            return string.Empty;
        }
	}
}
