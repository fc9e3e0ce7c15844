/*
 * Selection state for a boost. Activate chooses a BoostType, board indices are handled, added or
 * removed, and the selection is read back per index, by IsSelected, or through an enumerator.
 * onSelectionChange notifies listeners, AcceptAction and Reset end the flow, and info is
 * write-only.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public interface IBoost
    {
        event System.Action onSelectionChange;
        IDictionary<BoostType, BoostInfo> info { set; }

        IEnumerator<int> selectedIndices { get; }

        bool isInputComplete { get; }

        BoostInfo currentInfo { get; }
        BoostType type { get; }
        ColorId currentColor { get; set;}

        void Activate(BoostType type);
        void HandleInput(int index);
        void AddInput(int index);
        void RemoveInput(int index);
        bool IsSelected(int index);
        void AcceptAction();
        int GetSelectionAt(int index);
        void Reset();
    }
}
