/*
 * Component counting down the time left before an item view is added.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class DelayedAddItemView : Hex4Component
    {
        public float timeLeft;
    }
}
