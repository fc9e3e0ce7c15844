/*
 * Strange cross-context binder that adds a StartSync call.
 */
using strange.extensions.context.api;
using strange.framework.api;

namespace Alsanor.Hex4
{
    public interface IHex4Context : ICrossContextCapable, IBinder
    {
        void StartSync();
    }
}
