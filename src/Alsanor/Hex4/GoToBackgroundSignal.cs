/*
 * Declares a parameterless strangeioc signal that carries no data to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class GoToBackgroundSignal : Signal
  {

    public GoToBackgroundSignal()
      : base()
    {
    }

  }
}
