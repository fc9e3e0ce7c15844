namespace Alsanor.Hex4 {
	// states for board models trickle handling
	
	internal enum TrickleState {
		/// <summary>
		/// LookForBlocker is zero, so an unset state reads as LookForBlocker.
		/// </summary>
		LookForBlocker,	// are we looking for a new blocker?
		LookForTrickling	// are we looking for trickling items?
	}
}
