/*
 * Declares a parameterless strangeioc signal that only notifies its listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class InitGameViews : Signal
  {
    public InitGameViews()
      : base()
    {
    }
  }
}
