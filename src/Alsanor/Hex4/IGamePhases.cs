/*
 * Registers phases by PhaseType, enters one, runs Update, clears them, and reports whether it is
 * in Init.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IGamePhases
    {
        PhaseType currentType { get; }
        IPhase currentPhase { get; }

        void Add(PhaseType type, IPhase phase);
        void Enter(PhaseType type);
        void Update();
        void Clear();

        bool IsInit();
    }
}
