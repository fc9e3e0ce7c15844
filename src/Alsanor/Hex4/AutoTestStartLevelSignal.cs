/*
 * Declares a strangeioc signal whose dispatch carries a single int payload.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class AutoTestStartLevelSignal : Signal<int>
  {
    public AutoTestStartLevelSignal()
      : base()
    {
    }

  }
}
