/*
 * Declares a parameterless strangeioc signal; dispatching it passes no data along.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class StartGameSignal : Signal
  {

    public StartGameSignal()
      : base()
    {
    }

  }
}
