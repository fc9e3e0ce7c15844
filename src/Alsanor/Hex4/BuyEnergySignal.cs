/*
 * Declares a strangeioc signal that hands a single bool to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class BuyEnergySignal : Signal<bool>
  {

    public BuyEnergySignal()
      : base()
    {
    }

  }
}
