/*
 * Declares a signal carrying an objective progress list, a float and an IScore to listeners.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class InitUIAniScoreAndObjectivesSignal : Signal<IList<ObjectiveProgress>,float,IScore>
  {
    public InitUIAniScoreAndObjectivesSignal()
    {
    }
  }

 
}
