/*
 * Declares a strangeioc signal carrying an int and a bool to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class BuyBoostsSignal : Signal<int, bool>
  {

    public BuyBoostsSignal()
      : base()
    {
    }

  }
}
