using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Puts an item on another board index at once and lets UpdatePositionSystem slide its view
    /// there over the duration. The cell it leaves is not cleared; callers fill it (a swap moves
    /// the other item in). An item already moving keeps its start and duration and only gets the
    /// new target. bounce makes it bounce on arrival.
    /// </summary>
    public class MoveItemTo : Command
    {
        [Inject]
        public Entity item { get; set; }

        [Inject]
        public int index { get; set; }

        [Inject]
        public float duration { get; set; }

        [Inject]
        public bool bounce { get; set; }

        [Inject]
        public IBoard board { get; set; }

        public override void Execute()
        {
            BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
            int fromIndex = boardPosition != null ? boardPosition.index : index;

            Moving moving;
            if (item.HasComponent(CId.Moving))
            {
                moving = item.GetComponent<Moving>(CId.Moving);
            }
            else
            {
                moving = item.AddComponent<Moving>(CId.Moving);
                moving.startX = board.GetGridX(fromIndex);
                moving.startY = board.GetGridY(fromIndex);
                moving.duration = duration;
            }
            moving.targetIndex = index;

            if (bounce)
            {
                item.EnsureComponent(CId.Bounce);
            }

            // An item without a screen position starts where it stands, not at the origin.
            if (!item.HasComponent(CId.ScreenPosition))
            {
                ScreenPosition screenPosition = item.AddComponent<ScreenPosition>(CId.ScreenPosition);
                screenPosition.x = board.GetScreenX(moving.startX);
                screenPosition.y = board.GetScreenY(moving.startY, moving.startX);
            }
            item.EnsureComponent(CId.UpdateScreenPosition);

            if (boardPosition != null && index >= 0 && index < board.count)
            {
                boardPosition.index = index;
                board.SetItemAt(boardPosition.layerId, item, index);
            }
        }
    }
}
