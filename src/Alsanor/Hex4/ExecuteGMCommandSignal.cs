/*
 * Declares a parameterless strangeioc signal that only notifies registered listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class ExecuteGMCommandSignal : Signal
  {
    public ExecuteGMCommandSignal()
      : base()
    {
    }
  }
}
