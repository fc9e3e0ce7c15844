/*
 * Abstract base for boost commands that act on the tapped cell: it receives the index, the board
 * and game services by injection and gives subclasses shared steps. The snake boost calls
 * ActivatedCompanion after changing the board and then EnterHandleItemsPhase, while the magneto
 * boost enters its own render phase instead.
 */
using Entitas;
using strange.extensions.command.impl;


namespace Alsanor.Hex4 {
    public abstract class BoostActivateCompanion : Command {
    
        protected BoostActivateCompanion () {
        }

        [Inject]
        public int activatedIndex { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ICompanion companion { get; set; }

        [Inject]
        public ResetHintHelper resetHint { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IRoundStats roundStats {get; set;}

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public ICreamSpread viralSpread { get; set; }

        [Inject]
        public IClimber climber { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public ICurrentMove move { get; set; }

        [Inject]
        public ITutorial tutorial { get; set; }

        [Inject]
        public EnterHandleItemsSignal enterHandleItems { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        /// <summary>
        /// Records the boost as the round's last action, asks for possible moves to be recreated
        /// and resets the hint. It also counts one more move without a cream spread and turns off
        /// spreading and climbing.
        /// </summary>
        protected void ActivatedCompanion ()
        {
            round.createPossibleMove = true;
            round.lastActionType = LastActionType.UseBoost;
            resetHint.Execute ();
            ++viralSpread.movesWithoutSpread;
            viralSpread.isSpreading = false;
            climber.shouldClimb = false;
        }

        /// <summary>
        /// Virtual so a subclass can replace how the next phase starts; the base version only
        /// dispatches the handle-items signal.
        /// </summary>
        protected virtual void EnterHandleItemsPhase ()
        {
            enterHandleItems.Dispatch ();
        }

        protected bool HasColor(int index) {
            Entity item = board.GetItemAt (LayerId.Items, index);
            bool hasColor = item.HasComponent (CId.ItemColor);
            return hasColor;
        }

        /// <summary>
        /// Adds one to the objective count for the item's type and, if it has ItemColor, one for
        /// its color. The item must carry ItemType, since its id is read without a check.
        /// </summary>
        protected void AddToObjective (Entity item)
        {
            ItemType typeComponent = item.GetComponent<ItemType>(CId.ItemType);
            objectives.AddType(typeComponent.id, 1);
          
            if (item.HasComponent (CId.ItemColor)) {
                ItemColor colorComponent = item.GetComponent<ItemColor>(CId.ItemColor);
                objectives.AddColor(colorComponent.id, 1);
            }
        }
    }
}
