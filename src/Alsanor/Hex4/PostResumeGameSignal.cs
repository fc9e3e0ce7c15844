/*
 * Declares a parameterless strangeioc signal; dispatching it passes no data along.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class PostResumeGameSignal : Signal
  {

    public PostResumeGameSignal()
      : base()
    {
    }

  }
}
