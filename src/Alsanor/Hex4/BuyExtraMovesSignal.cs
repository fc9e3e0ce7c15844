/*
 * Declares a strangeioc signal carrying one bool value to each listener.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class BuyExtraMovesSignal : Signal<bool>
  {

    public BuyExtraMovesSignal()
      : base()
    {
    }

  }
}
