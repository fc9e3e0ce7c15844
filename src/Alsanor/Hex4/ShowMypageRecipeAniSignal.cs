/*
 * Declares a signal carrying an int, a list of ints and an IAvatarAnimation.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
  public class ShowMypageRecipeAniSignal : Signal<int,List<int>,IAvatarAnimation>
  {
  }
}
