/*
 * Declares TrackSignal with a TrackingCallId payload and TrackFunnelSignal with an int and a
 * string.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class TrackSignal : Signal<TrackingCallId>
  {

  }

  public class TrackFunnelSignal : Signal<int, string>
  {
  }

}
