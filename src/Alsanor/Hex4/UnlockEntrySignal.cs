/*
 * Declares a parameterless strangeioc signal that carries no data to listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class UnlockEntrySignal : Signal
  {

    public UnlockEntrySignal()
    {
    }

  }
}
