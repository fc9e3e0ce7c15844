/*
 * Combinable option bits; AllImplicit (3) equals ImplicitPK (1) | ImplicitIndex (2).
 */
using System;

namespace Alsanor.Foundation.Sqlite
{
    [Flags]
    public enum CreateFlags
    {
        None = 0,
        ImplicitPK = 1,
        ImplicitIndex = 2,
        AllImplicit = 3,
        AutoIncPK = 4,
    }
}
