/*
 * Updateable dice buff entry: item id, percent, rarity type, a boss-only flag and a flag value,
 * all readable and writable.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;

namespace Alsanor.Hex4
{
  public interface IDiceBuff : IUpdateable
  {
    int item_id
    {
      get;
      set;
    }

    int percent
    {
      get;
      set;
    }

    int rare_type
    {
      get;
      set;
    }

    bool boss_only
    {
      get;
      set;
    }

    int flag
    {
      get;
      set;
    }
  }
}
