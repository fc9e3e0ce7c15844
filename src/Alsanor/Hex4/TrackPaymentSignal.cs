/*
 * Declares a strangeioc signal whose dispatch hands a TrackPayment.TrackPaymentData to each
 * listener.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using strange.extensions.context.api;
using Alsanor.Foundation;

namespace Alsanor.Hex4
{
  public class TrackPaymentSignal : Signal<TrackPayment.TrackPaymentData>
  {
    public TrackPaymentSignal()
    {
    }
  }
}
