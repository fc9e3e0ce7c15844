/*
 * Entitas system that reports whether it is empty.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public interface IHex4System : IEntitySystem
    {
        bool isEmpty { get; }
    }
}
