/*
 * Holds a single settable loaded flag; the constructor sets nothing.
 */
using UnityEngine;
using Alsanor.Utils;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class Game : IGame
    {
        public Game()
        {
        }

        public bool loaded
        {
            get;
            set;
        }
    }
}
