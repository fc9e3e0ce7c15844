/*
 * Parses a JSON "content" array into per-view tutorials, each holding an ordered list of steps. It
 * keeps two lookups: tutorials by view name, and single steps by tutorial ID across all views.
 * Update rebuilds both lookups from scratch. The static getters reach them through a lazily
 * created single instance, so lookups find nothing until Update has run on that instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTutorialConfig : Alsanor.Hex4.IUpdateable
{
    private static GameTutorialConfig _instacne = null;
    /// <summary>
    /// Keyed by each entry's view_name. Dictionary.Add in Update throws if two entries share a view
    /// name, so view names must be unique in the data.
    /// </summary>
    Dictionary<string,GameTutorialInfo> _GameTutorialInfos = new Dictionary<string,GameTutorialInfo>();
    /// <summary>
    /// Flat index of steps from every view. The first step seen with a given tutorial ID wins;
    /// later duplicates are only logged, though they still stay in their own view's step list.
    /// </summary>
    Dictionary<int,GameTutorialInfo.TutorialStepInfo> _tutorialStepWithID = new Dictionary<int, GameTutorialInfo.TutorialStepInfo>();

    public void Update(Alsanor.Foundation.Json.JSONNode jsonData)
    {
        // Both lookups are emptied first, so a repeated Update replaces the earlier data instead
        // of merging with it.
        _GameTutorialInfos.Clear ();
        _tutorialStepWithID.Clear ();

        Alsanor.Foundation.Json.JSONArray arrayContent = jsonData.GetCollection ("content");
        _GameTutorialInfos.Clear ();
        for (int i = 0; i < arrayContent.Count; ++i) 
        {
            Alsanor.Foundation.Json.JSONNode node = arrayContent[i];

            GameTutorialInfo tutorialInfo = new GameTutorialInfo ();
            tutorialInfo.viewName = node["view_name"].ToString();

            Alsanor.Foundation.Json.JSONArray arrayStep = node.GetCollection("steps");
            for(int j=0 ; j<arrayStep.Count ; ++j)
            {
                Alsanor.Foundation.Json.JSONNode nodeSetp = arrayStep[j];
                GameTutorialInfo.TutorialStepInfo stepInfo = new GameTutorialInfo.TutorialStepInfo();
                // Numeric and boolean fields arrive as text and are parsed with the ToInt and
                // ToBool extensions.
                stepInfo.tutorialID = nodeSetp["tutorial_id"].ToString().ToInt();
                stepInfo.words = nodeSetp["words"].ToString();
                stepInfo.wordsPos = nodeSetp["words_pos"].ToString();
                stepInfo.showMask = nodeSetp["show_mask"].ToString().ToBool();
                stepInfo.characterName = nodeSetp["character_name"].ToString();
                stepInfo.characterIcon = nodeSetp["character_icon"].ToString();
                stepInfo.funnelTrack = nodeSetp["funnel_track"].ToString();
                stepInfo.voice = nodeSetp["voice"].ToString().ToInt();

                // The step is added to its view before the duplicate check, so step order within a
                // view follows the JSON order even when an ID repeats.
                tutorialInfo.steps.Add(stepInfo);
                if (_tutorialStepWithID.ContainsKey(stepInfo.tutorialID))
                {
                    calmefen.Log.Error ("GameTutorialConfig Init error: duplicate tutorial id=" + stepInfo.tutorialID);
                }
                else
                {
                    _tutorialStepWithID.Add(stepInfo.tutorialID, stepInfo);
                }
            }
            _GameTutorialInfos.Add(tutorialInfo.viewName, tutorialInfo);
        }
    }

	/// <summary>
	/// Returns null without logging when no tutorial is configured for the view.
	/// </summary>
	public static GameTutorialInfo GetTutorialByViewName(string viewName)
	{
		GameTutorialInfo value = null;
        GetInstance()._GameTutorialInfos.TryGetValue(viewName, out value);
		return value;
	}

	public static GameTutorialInfo.TutorialStepInfo GetTutorialStepByID(int tutorialID)
	{
		GameTutorialInfo.TutorialStepInfo value = null;
		GetInstance()._tutorialStepWithID.TryGetValue(tutorialID, out value);
		// A missing ID is logged and null is returned, so callers must handle null.
		if (value == null)
		{
			calmefen.Log.Error ("GameTutorialConfig GetTutorialStepByID error: not find step by id=" + tutorialID);
		}
		return value;
	}

    public static GameTutorialConfig GetInstance()
    {
        if(_instacne == null)
        {
            _instacne =new GameTutorialConfig ();
        }
        return _instacne ;
    }

    public class GameTutorialInfo
    {
        public class TutorialStepInfo
        {
			//default values

			public int tutorialID = -1;
			public string words = string.Empty;
			public string wordsPos = string.Empty;
			public bool showMask = false;
			public string characterName = string.Empty;
			public string characterIcon = string.Empty;
			/// <summary>
			/// Unlike the other strings, this field has no default and stays null until Update
			/// assigns it.
			/// </summary>
			public string funnelTrack;
			public int voice = 0;
        }
        
        //default values
        public string viewName = string.Empty;
        public List<TutorialStepInfo> steps = new List<TutorialStepInfo>();
    }
}
