/*
 * Post-swap helper that adds nothing to the inherited PostSwapCompanionHelper behaviour.
 */
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    class PostSwapDefaultCompanionHelper : PostSwapCompanionHelper
    {
    }
}
