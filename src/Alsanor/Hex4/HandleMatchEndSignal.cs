/*
 * Declares a strangeioc signal carrying one RoundStats.Result value to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class HandleMatchEndSignal : Signal<RoundStats.Result>
  {

  }
}
