/*
 * Holds one IPhase per PhaseType and switches between them. Enter stops the current phase, logs
 * the transition, records the new type and calls Enter on the new phase. Update forwards to
 * whichever phase is current, and Clear drops all phases and sets the type back to None.
 */
using System.Collections.Generic;
using Alsanor.Utils;
using strange.extensions.injector;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
	public class GamePhases : IGamePhases
	{
		private IDictionary<PhaseType, IPhase> _phases = new Dictionary<PhaseType, IPhase>();

		public GamePhases()
		{
		}
		[Inject]
		public IInjectionBinder injectionBinder {get;set;}

		public PhaseType currentType { get; private set; }
		/// <summary>
		/// This reads the dictionary directly, so every type reached through Enter must have been
		/// added first.
		/// </summary>
		public IPhase currentPhase { get { return _phases[ currentType ]; } }

		public bool IsInit()
		{
			if( _phases.Count > 0 )
			{
				return true;
			}
			return false;
		}

		public void Clear()
		{
			_phases.Clear();
			currentType = PhaseType.None;
		}

		public void Add( PhaseType type, IPhase phase )
		{
			// Adding the same type twice replaces the earlier phase.
			_phases[ type ] = phase;
		}

		public void Enter( PhaseType type )
		{
			Stop();
			Log.Info( "PHASE TRANSITION: " + currentType + " -> " + type ); 
			currentType = type;
			Start();
		}

		private void Stop()
		{
			if( currentPhase != null )
			{
				currentPhase.Stop();
			}
		}

		private void Start()
		{
			currentPhase.Enter( currentType );
		}

		public void Update()
		{
			currentPhase.Update();
		}
	}
}
