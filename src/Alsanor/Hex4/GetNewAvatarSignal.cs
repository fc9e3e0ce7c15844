/*
 * Declares a strangeioc signal that hands a single int to each listener.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class GetNewAvatarSignal : Signal<int>
  {
  }
}
