/*
 * Declares a signal passing an ILevel, an objective progress list and a ReturnValue<string>
 * together.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
  public class LevelToObjectivesSignal : Signal<ILevel,IList<ObjectiveProgress>,ReturnValue<string>>
  {
    public LevelToObjectivesSignal():base()
    {

    }
  }
}
