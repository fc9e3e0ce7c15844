/*
 * Serializable data holder for a start index plus background and sound strings.
 */
using System;
namespace Alsanor.Hex4
{
  [Serializable]
  public class World
  {
    public World()
    {

    }
    public int startIndex {
      get;
      set;
    }

    public string background {
      get;
      set;
    }

    public string sound {
      get;
      set;
    }
  }
}
