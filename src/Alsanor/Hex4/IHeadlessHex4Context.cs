/*
 * Hex4 context variant that also exposes its Strange command binder.
 */
using strange.extensions.command.api;
using strange.extensions.context.api;

namespace Alsanor.Hex4
{
    public interface IHeadlessHex4Context : IHex4Context
    {
        ICommandBinder commandBinder { get; }
    }
}
