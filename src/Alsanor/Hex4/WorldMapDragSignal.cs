/*
 * Declares a parameterless signal and one carrying a bool and a string.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class WorldMapDragSignal : Signal
  {
  }

  public class ForceWorldMapDragSignal : Signal<bool,string>
  {
  }
}
