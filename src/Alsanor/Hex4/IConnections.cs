using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda.Api.Objects;
using Alsanor.Lambda.Api.Objects.User;
using Alsanor.Lambda.Api.Storage;
using Alsanor.Signals;
using Alsanor.Lambda;

namespace Alsanor.Hex4
{
  /// <summary>
  /// Records connections between indices on each layer.
  /// </summary>
  public interface IConnections
  {
    void AddConnection(LayerId layerId, int from, int to);
    int GetConnection(LayerId layerId, int index);
  }
}
