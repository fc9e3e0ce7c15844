/*
 * Base command for the win and loss flows. It gives subclasses the injected phases, round and
 * view-event signal, plus one helper that enters a phase.
 */
using Entitas;
using strange.extensions.command.impl;
using UnityEngine;


namespace Alsanor.Hex4
{
	public abstract class HandleScreenFlow : Command
	{
		public const string GAME_SCREEN_ID = "Game";

		protected HandleScreenFlow()
		{}

		[Inject]
		public IGamePhases phases {get;set;}

		[Inject]
		public IRound round {get;set;}

		[Inject]
		public ManagedViewEventSignal managedViewEvent {get;set;}

		protected void SwitchToPhase(PhaseType type)
		{
			phases.Enter(type);
		}
	}
}
