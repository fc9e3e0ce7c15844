/*
 * Updateable general settings exposing a read-only config version number.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IGeneral : IUpdateable
    {
        int configVersion {get; }
    }
}
