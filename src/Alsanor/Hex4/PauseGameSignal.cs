/*
 * Declares a parameterless strangeioc signal with no payload and no extra members.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class PauseGameSignal : Signal
  {

    public PauseGameSignal()
      : base()
    {
    }

  }
}
