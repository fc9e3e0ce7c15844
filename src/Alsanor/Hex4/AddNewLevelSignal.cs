/*
 * Declares a strangeioc signal that hands one int to each listener.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class AddNewLevelSignal : Signal<int>
  {

    public AddNewLevelSignal()
      : base()
    {
    }

  }
}
