/*
 * Declares a signal carrying a bool; its parameterless Dispatch sends false.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class SaveUserSignal : Signal<bool>
  {
    public void Dispatch()
    {
      Dispatch(false);
    }
  }
}
