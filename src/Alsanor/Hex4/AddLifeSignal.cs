/*
 * Declares a parameterless strangeioc signal; dispatching it only notifies registered listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4{
  public class AddLifeSignal : Signal{
    
    public AddLifeSignal() : base() {
    }

  }
}
