using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  /// <summary>
  /// Game ended.
  /// </summary>
  public class GameEndedSignal : Signal
  {

  }
}
