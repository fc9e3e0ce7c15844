/*
 * Declares a strangeioc signal whose dispatch passes one bool to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class GetLuckyBonusSignal : Signal<bool>
  {

    public GetLuckyBonusSignal()
      : base()
    {
    }

  }
}
