/*
 * Declares a strangeioc signal passing a BoostType and an int to listeners.
 */
using strange.extensions.signal.impl;
namespace Alsanor.Hex4
{
  public class SpeedUpBoostRefillSignal : Signal<BoostType, int>
  {

  }
}
