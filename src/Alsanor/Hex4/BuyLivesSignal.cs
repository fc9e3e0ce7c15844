/*
 * Declares a strangeioc signal whose dispatch delivers one bool to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class BuyLivesSignal : Signal<bool>
  {

    public BuyLivesSignal()
      : base()
    {
    }

  }
}
