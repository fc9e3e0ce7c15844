/*
 * Declares a signal pairing a string with an untyped object; listeners must cast the object.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class CommonSignal : Signal<string, object>
  {

    public CommonSignal()
      : base()
    {
    }

  }
}
