using strange.extensions.signal.impl;
using Alsanor.Services.LevelDistribution;


namespace Alsanor.Hex4
{
  public class CheckLevelsForSanitySignal : Signal
  {
  }

}
