/*
 * Declares a strangeioc signal carrying one BoostType value to listeners.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class UpdateBoostsUISignal : Signal<BoostType>
  {

  }
}
