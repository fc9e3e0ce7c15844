using strange.extensions.signal.impl;

namespace	Alsanor.Hex4
{
	/// <summary>
	/// Per-boost settings: how many cells must be picked, and the signals Boost dispatches on
	/// activation, input and accept.
	/// </summary>
	public class BoostInfo
	{
		public BoostInfo()
		{
		
		}

		public int requiredSelections	{ get; set; }

		public Signal 						handleActivation	{ get; set; }			// Inputs: none		Outputs: none
		public Signal<int>					handleInput 		{ get; set; }			// Inputs: index	Outputs: none
		public Signal 						acceptAction 		{ get; set; }			// Inputs: none		Outputs: none
	}
}
