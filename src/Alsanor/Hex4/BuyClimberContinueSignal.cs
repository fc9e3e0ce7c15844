/*
 * Declares three strangeioc signals: two parameterless ones, and BuyClimberContinueSignal, which
 * carries a bool.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class BuyClimberContinueOKSignal : Signal
  {
  }
  public class BuyExtraMovesOKSignal : Signal
  {
  }
  public class BuyClimberContinueSignal : Signal<bool>
  {

    public BuyClimberContinueSignal()
      : base()
    {
    }

  }
}
