/*
 * Declares two strangeioc signals: SocialIDLoginStatusChangedSignal carries a bool, and
 * SocialIDFirstLogin carries no payload.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using Alsanor.Services.Identity;

namespace Alsanor.Hex4
{
  public class SocialIDLoginStatusChangedSignal : Signal<bool>
  {
    public SocialIDLoginStatusChangedSignal ()
      : base ()
    {
    }
  }

  public class SocialIDFirstLogin : Signal
  {
    public SocialIDFirstLogin ()
      : base ()
    {
    }
  }
}
