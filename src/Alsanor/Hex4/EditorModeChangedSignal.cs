/*
 * Declares a strangeioc signal carrying a single bool to each listener.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class EditorModeChangedSignal : Signal<bool>
  {

  }
}
