/*
 * Records a connection from one index to another per LayerId and returns the connection stored for
 * an index.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;

namespace Alsanor.Hex4
{
  public interface IConnections
  {
    void AddConnection(LayerId layerId, int from, int to);
    int GetConnection(LayerId layerId, int index);
  }
}
