/*
 * Holds a count for each skill item ID, loaded from and exported as a JSON string under the
 * BAGPACK key.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Foundation.Json.Mutable;

namespace Alsanor.Hex4
{
  public class Bagpack
  {
    private const string BACKPACK = "BAGPACK";
    private Dictionary <int, int> skillItems = new Dictionary<int, int> ();

    public Bagpack()
    {
    }

    public void Update(JSONNode data)
    {
      skillItems.Clear ();
      skillItems = Alsanor.Foundation.Json.JSON.Deserialize<Dictionary <int, int>>( data.GetString(BACKPACK, null));
    }

    public IDictionary<string, string> Export()
    {
      var dict = new Dictionary<string, string>{
        { BACKPACK            , JSON.Serialize(skillItems       ) }
      };
      return dict;
    }

    public int GetBuffNumByID(int id)
    {
      var i = 0;
      // TryGetValue leaves i at 0 for an unknown id, so missing items count as zero.
      skillItems.TryGetValue(id, out i);
      return i;
    }
  }
}
