/*
 * Empty implementation of IEnergy; the constructor does nothing and there is no state.
 */
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class Energy : IEnergy
    {
        public Energy()
        {
        }
    }
}
