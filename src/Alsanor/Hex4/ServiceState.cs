namespace Alsanor.Hex4
{
	/// <summary>
	/// Idle is zero, so a field of this type starts as Idle.
	/// </summary>
	public enum ServiceState {
		Idle, // called when initializing or after a successful sync
		WaitingForServer, // called directly before we do our async call
		NewDataAvailable // called when we received new data back from the server
	}
}
