/*
 * Holds the tip keys read from a JSON config, one key per row of its "content" array, through a
 * shared instance that is created on first request.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

/// <summary>
/// Localization keys of the tips shown while a level loads.
/// </summary>
public class LoadingLevelTipsConfig
{
    private List<string> _tips = new List<string>();
    static private LoadingLevelTipsConfig _instance = null;

    public LoadingLevelTipsConfig()
    {
    }

    public List<string> tips
    {
        get { return _tips; }
    }

    public void Update(JSONNode node)
    {
        // Each Update replaces the whole list, and a row without "tips" adds an empty string, so
        // the tips stay one-to-one with the rows.
        _tips.Clear();
        JSONArray contents = node.GetCollection("content");
        foreach (JSONNode row in contents)
        {
            _tips.Add(row.GetString("tips", string.Empty));
        }
    }

    static public LoadingLevelTipsConfig GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LoadingLevelTipsConfig();
        }
        return _instance;
    }
}
