/*
 * Tracks the state of one activated boost: which BoostType is current, which board indices the
 * player has selected, and the BoostInfo signals that drive it. Activate picks the type, clears
 * the selection and dispatches that type's activation signal. HandleInput and AcceptAction forward
 * to the same BoostInfo, while AddInput, RemoveInput and Reset edit the selection and raise
 * onSelectionChange. info must be assigned before any member that reads currentInfo is used, since
 * PostReset sets it to null.
 */
using System;
using System.Collections.Generic;
using Alsanor.Utils;
using Entitas;

namespace Alsanor.Hex4
{
	public class Boost : IBoost
	{
		public Boost()
		{
		}

		public event Action onSelectionChange;

		public IDictionary<BoostType, BoostInfo> info { private get; set;}
		/// <summary>
		/// Each call returns a new enumerator over the live list, so it sees later additions and
		/// removals.
		/// </summary>
		public IEnumerator<int> selectedIndices { get { return _selectedIndices.GetEnumerator(); } }
		public Entity item { get; set; }

		private IList<int> _selectedIndices = new List<int>();
		private BoostType _currentType = BoostType.None;

		public BoostType type { get { return _currentType; } }

		[PostConstruct]
		public void PostReset()
		{
			_currentType = BoostType.None;
			_selectedIndices.Clear();
			info = null;
		}

		public void Activate( BoostType type )
		{
			_currentType = type;
			// The selection is cleared after the type switch, so onSelectionChange listeners
			// already see the new type.
			Reset();
			currentInfo.handleActivation.Dispatch();
		}

		public void HandleInput( int index )
		{
			currentInfo.handleInput.Dispatch( index );
		}

		public void AddInput( int index )
		{
			// Duplicates are not checked, so the same index can count twice toward
			// requiredSelections.
			_selectedIndices.Add( index );
			if( onSelectionChange != null )
			{
				onSelectionChange();
			}
		}

		public void RemoveInput( int index )
		{
			_selectedIndices.Remove( index );
			if( onSelectionChange != null )
			{
				onSelectionChange();
			}
		}

		public void AcceptAction()
		{
			currentInfo.acceptAction.Dispatch();
		}

		public int GetSelectionAt( int index )
		{
			// Positions past the end give -1 instead of throwing; with two selections,
			// GetSelectionAt(2) returns -1.
			if( _selectedIndices.Count > index)
			{
				return _selectedIndices[ index ];
			}
			else
			{
				return -1;
			}
		}

		public bool IsSelected( int index )
		{
			return _selectedIndices.Contains( index );
		}

		public bool isInputComplete { get { return _selectedIndices.Count >= currentInfo.requiredSelections; } }

		public void Reset()
		{
			_selectedIndices.Clear();
			if( onSelectionChange != null )
			{
				onSelectionChange();
			}
		}

		public BoostInfo currentInfo { get { return info[ _currentType ]; } }
		public ColorId currentColor { get; set; }
	}
}
