/*
 * Phase of the game loop. Systems are collected through Add, which returns the phase so several
 * Add calls can be chained, and the phase has the lifecycle methods Enter, Start, Update, Stop and
 * Finish.
 */
namespace Alsanor.Hex4
{
	public interface IPhase
	{
		bool isRunning { get; }

		void Enter(PhaseType type);
		void Start();
		IPhase Add(IHex4System system);
		void Update();
		void Stop();
		void Finish();
		PhaseType phseType { get; set; }
	}
}
