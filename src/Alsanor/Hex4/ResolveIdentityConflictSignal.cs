/*
 * Declares a strangeioc signal carrying one IdentityConflict value to listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using Alsanor.Services.Identity;

namespace Alsanor.Hex4
{
  public class ResolveIdentityConflictSignal : Signal<IdentityConflict>
  {
  }
}
