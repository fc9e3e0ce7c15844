/*
 * Extends the partial Roundto with Deepcopy, which returns a new instance filled by
 * CopyFrom(this).
 */
using System.Security.Cryptography;
using Alsanor.Foundation.Tools;

namespace Hex4.Protobuf
{
    public partial class Roundto
    {
        public Roundto Deepcopy()
        {
            Roundto temp;
            temp = new Roundto();
            temp.CopyFrom(this);
            return temp;
        }

    }
}
