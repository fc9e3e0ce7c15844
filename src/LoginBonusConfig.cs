/*
 * Holds the login bonus rows read from a JSON table, grouped by type, with each group kept in
 * table order. Update replaces all groups, so a lookup made before it has run finds nothing. A
 * lookup of an unknown type logs an error and returns a new empty list. GetInstance lazily creates
 * one shared instance, but the constructor is public, so other instances can also exist.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

/// <summary>
/// Seven-day login bonus calendars keyed by login bonus type; each day grants a local mail.
/// </summary>
public class LoginBonusConfig
{
    public class LoginBonusInfo
    {
        public int id;
        public int typeId;
        public string localMailId = string.Empty;
    }

    private Dictionary<int, List<LoginBonusInfo>> _mapLoginBonusInfo = new Dictionary<int, List<LoginBonusInfo>>();
    static private LoginBonusConfig _instance = null;

    public LoginBonusConfig()
    {
    }

    /// <summary>
    /// The days of one calendar in table order; an unknown type gives an empty list.
    /// </summary>
    public List<LoginBonusInfo> GetLoginBonusInfoByTypeID(int typeId)
    {
        List<LoginBonusInfo> infos = null;
        if (!_mapLoginBonusInfo.TryGetValue(typeId, out infos))
        {
            Log.Error("LoginBonusConfig GetLoginBonusInfoByTypeID error: not find login bonus by type=" + typeId);
            return new List<LoginBonusInfo>();
        }
        return infos;
    }

    public void Update(JSONNode node)
    {
        // Cleared first so that loading the table again replaces the rows instead of appending to
        // them.
        _mapLoginBonusInfo.Clear();
        JSONArray contents = node.GetCollection("content");
        foreach (JSONNode row in contents)
        {
            var info = new LoginBonusInfo();
            info.id = row.GetInt("id", 0);
            info.typeId = row.GetInt("type", 0);
            info.localMailId = row.GetString("local_mail_id", string.Empty);
            // A row without a "type" field goes into group 0, because 0 is the default given to
            // GetInt.
            if (!_mapLoginBonusInfo.ContainsKey(info.typeId))
            {
                _mapLoginBonusInfo.Add(info.typeId, new List<LoginBonusInfo>());
            }
            _mapLoginBonusInfo[info.typeId].Add(info);
        }
    }

    static public LoginBonusConfig GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LoginBonusConfig();
        }
        return _instance;
    }
}
