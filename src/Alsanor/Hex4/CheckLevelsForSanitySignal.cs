/*
 * Declares a parameterless strangeioc signal that only notifies its listeners.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
  public class CheckLevelsForSanitySignal : Signal
  {
  }

}
