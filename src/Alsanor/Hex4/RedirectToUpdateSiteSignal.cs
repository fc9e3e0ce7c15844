using strange.extensions.signal.impl;
using Alsanor.ForceUpdate;
using Alsanor.Services.Restoration;

namespace Alsanor.Hex4
{
  public class RedirectToUpdateSiteSignal : Signal
  {
  }
}
