/*
 * Declares a strangeioc signal passing a list of ints and a list of strings together.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;


namespace Alsanor.Hex4
{
  public class InitBoardFlyItemsSignal : Signal<List<int>,List<string>>
  {
    public InitBoardFlyItemsSignal()
    {
    }
  }

}
