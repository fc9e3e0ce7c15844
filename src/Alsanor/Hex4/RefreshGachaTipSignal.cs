/*
 * Declares a strangeioc signal without payload, used as a plain notification.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class RefreshGachaTipSignal : Signal
  {

    public RefreshGachaTipSignal()
      : base()
    {
    }

  }
}
