/*
 * Adds nothing to IMediatableView; it only gives this view a type of its own.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public interface IGameContainerView : IMediatableView
    {
    }
}
