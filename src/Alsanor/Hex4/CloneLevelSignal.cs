/*
 * Declares a strangeioc signal carrying an int and a long to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class CloneLevelSignal : Signal<int, long>
  {

    public CloneLevelSignal()
      : base()
    {
    }

  }
}
