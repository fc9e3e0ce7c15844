/*
 * Declares two strangeioc signals: one carries an Action and a string, the other a bool.
 */
using System;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
  public class ServerCommunicationErrorSignal : Signal<Action, string>
  {

    public ServerCommunicationErrorSignal()
      : base()
    {
    }

  }
  public class ServerCommunicationSignal : Signal<bool>
  {
  }

}
