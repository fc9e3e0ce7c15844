/*
 * Declares a strangeioc signal whose dispatch passes one Vector4<float> to listeners.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
  public class SetBackgroundColorSignal : Signal<Vector4<float>>
  {
  }
}
