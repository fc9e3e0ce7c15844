using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
}
