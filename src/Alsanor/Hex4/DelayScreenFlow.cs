/*
 * Declares a strangeioc signal whose dispatch hands one string to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class DelayScreenFlow : Signal<string>
  {

  }
}
