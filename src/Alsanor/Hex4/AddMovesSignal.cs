/*
 * Declares a strangeioc signal whose dispatch passes a single int to listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class AddMovesSignal : Signal<int>
  {
    public AddMovesSignal()
      : base()
    {
    }
  }
}
