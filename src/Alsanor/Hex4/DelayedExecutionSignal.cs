/*
 * Declares a strangeioc signal passing a float and an Action delegate to listeners.
 */
using System;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class DelayedExecutionSignal : Signal<float, Action>
  {

    public DelayedExecutionSignal()
      : base()
    {
    }

  }
}
