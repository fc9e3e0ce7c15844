/*
 * Declares a strangeioc signal whose dispatch hands a ReturnValue<bool> to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class RefreshUserSignal : Signal<ReturnValue<bool>>
  {
  }
}
