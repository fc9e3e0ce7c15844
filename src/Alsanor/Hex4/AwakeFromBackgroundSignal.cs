/*
 * Declares a parameterless strangeioc signal used purely as a notification.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
  public class AwakeFromBackgroundSignal : Signal
  {
    public AwakeFromBackgroundSignal()
      : base()
    {
    }
  }
}
