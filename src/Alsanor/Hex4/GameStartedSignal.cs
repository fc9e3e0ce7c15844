/*
 * Declares a strangeioc signal without payload, used as a plain notification.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class GameStartedSignal : Signal
  {
    public GameStartedSignal()
      : base()
    {
    }
  }
}
