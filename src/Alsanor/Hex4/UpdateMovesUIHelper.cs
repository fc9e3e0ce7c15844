/*
 * Sends the number of remaining moves to MovesUpdatedSignal and to the UGUI game mediator as an
 * UpdateMovesEventArg.
 */
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class UpdateMovesUIHelper
    {

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public MovesUpdatedSignal movesUpdated { get; set; }

        [Inject]
        public ILastHurrah lastHurrah { get; set; }

        /// <summary>
        /// 步骤的UI显示剩余步骤数
        /// </summary>
        public void Execute()
        {
            // Both the moves played and the moves placed by last hurrah are subtracted; 30 max, 25
            // played and 2 placed give 3. A maxMoves of 0 or less reports 0.
            int leftMoves = round.maxMoves > 0 ? (round.maxMoves - round.moves - lastHurrah.movesPlaced) : 0;

            movesUpdated.Dispatch(leftMoves);

            GamingEventArgs.UpdateMovesEventArg movesUI = new GamingEventArgs.UpdateMovesEventArg();
            movesUI.leftMoves = leftMoves;
            GameMediator_UGUI.Instance.InvokeEvent(movesUI);
        }
    }
}
