/*
 * Declares a strangeioc signal carrying a string and a HintMessageType to listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class ShowHintMessageSignal : Signal<string,HintMessageType>
  {

  }
}
