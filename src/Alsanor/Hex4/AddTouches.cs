using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Gives every drawn board cell a touch collider at its screen position; the editor gets one
    /// on every visible cell so empty cells can be painted.
    /// </summary>
    public class AddTouches : Command
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public AddTouchColliderSignal addTouchCollider { get; set; }

        public override void Execute()
        {
            foreach (int index in board.allIndices)
            {
                if (board.IsOnBoard(index) || (EditorLoader.isActive && !board.IsInvisible(index)))
                {
                    int x = board.GetGridX(index);
                    int y = board.GetGridY(index);
                    addTouchCollider.Dispatch(board.GetScreenX(x), board.GetScreenY(y, x), index);
                }
            }
        }
    }
}
