/*
 * Declares a strangeioc signal whose dispatch passes a single string to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4{
  public class RestartLevelSignal : Signal<string>{

    public RestartLevelSignal() : base() {
    }

  }
}
