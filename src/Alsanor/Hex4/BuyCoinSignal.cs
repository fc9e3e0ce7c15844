/*
 * Declares a strangeioc signal whose dispatch passes one bool to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class BuyCoinSignal : Signal<bool>
  {

    public BuyCoinSignal()
      : base()
    {
    }

  }
}
