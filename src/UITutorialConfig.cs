/*
 * Loads UI tutorials from a JSON "content" array and serves them by ID, by trigger view, and by
 * one-based step number. Update rebuilds three structures together: tutorials keyed by ID, lists
 * of tutorial IDs keyed by the view that triggers them, and a list of every tutorial's completion
 * level. The static getters go through a lazily created single instance, so they find nothing
 * until Update has filled it.
 */
using UnityEngine;
using System.Collections.Generic;
using calmefen;


public class UITutorialConfig : Alsanor.Hex4.IUpdateable
{
    /// <summary>
    /// One tutorial with its ordered steps, plus the level and view conditions parsed with it.
    /// </summary>
    public class UITutorialInform {
        public IList<UITutorialStepInform> steps = new List<UITutorialStepInform>();
        public int tutorialId   { get; set; }
        public int openLevelId  { get; set; }
        public int completeLevelId  { get; set; }
        public string triggerView    { get; set; }
        public string eventName      { get; set; }
        public int levelId          { get; set; }
    }

    public class UITutorialStepInform {
        public int step    { get; set; }
        public string viewName { get; set; }
        public string words { get; set; }
        public string characterName { get; set; }
        public string characterIcon  { get; set; }
        public string WordsPos      { get; set; }
        public string gameObj { get; set; }
        public bool showMask   { get; set; }
        public bool showHand { get; set; }
        public int handRotation_x { get; set; }
        public int handRotation_y { get; set; }
        public int handRotation_z { get; set; }
        public float delayTime { get; set; }
        public List<string> openPictureBook    { get; set; }
        public string funnelTrack    { get; set; }
        public bool disposable    { get; set; }
        public int voice    { get; set; }
        public int handType    { get; set; }
        public float maskAlpha    { get; set; }
        public bool isForce { get; set; }
    }

    private static UITutorialConfig _instacne = null;
    /// <summary>
    /// Holds one entry per tutorial in JSON order, repeats included. GetAllCompleteLevel returns
    /// this same list, so changes made by a caller alter it.
    /// </summary>
    List<int> allTutorialCompleteLevel = new List<int>();
    Dictionary<int, UITutorialInform> _tutorialDic = new Dictionary<int, UITutorialInform>();
    /// <summary>
    /// Maps each trigger view name to the IDs of the tutorials it starts, in JSON order.
    /// </summary>
    Dictionary<string, List<int>> _viewNameTutorDic = new Dictionary<string, List<int>> ();
    
    public static UITutorialConfig GetInstance() {
        if(_instacne == null)
        {
            _instacne =new UITutorialConfig ();
        }
        return _instacne;
    }

    public static List<int> GetTutorialIds(){
        // A new list is built on each call, so callers can change it without touching the config.
        List<int> listId = new List<int> ();
        foreach(KeyValuePair<int, UITutorialInform> iter in GetInstance()._tutorialDic){
            listId.Add(iter.Key);
        }
        return listId;
    }

    public static UITutorialInform GetUITutorialById(int tutorialId_) {
        UITutorialInform value = null;
        GetInstance()._tutorialDic.TryGetValue(tutorialId_, out value);
        // A missing ID is logged and null is returned. GetUiTutoriaStepInform relies on this for
        // its own null case.
        if (value == null)
        {
            calmefen.Log.Error ("UITutorialConfig GetUITutorialById error: not find step by id=" + tutorialId_);
        }
        return value;
    }

    public List<int> GetAllCompleteLevel()
    {
        return allTutorialCompleteLevel;
    }

    public static UITutorialStepInform GetUiTutoriaStepInform(int tutorialId_, int step_) {
        UITutorialInform tutorials = GetUITutorialById(tutorialId_);
        if (tutorials != null) {
            // Steps are one-based and indexed by list position, not by each step's own step field;
            // for example, step 1 returns steps[0]. A step of 0 or past the count is logged and
            // gives null.
            if (step_ >= 1 && step_ <= tutorials.steps.Count) {
                return tutorials.steps[step_-1];
            } else {
                Log.Error("UITutorialConfig GetUiTutoriaStepInform error: not find step by id="+tutorialId_+" step:"+step_.ToString());
            }
        }
        return null;
    }

    public static List<int> GetTutorByTriggerView(string viewName_) {
        if (GetInstance()._viewNameTutorDic.ContainsKey(viewName_)) {
            // Returns the stored list itself, so a caller that adds or removes IDs changes the
            // lookup. An unknown view gives null, not an empty list.
            return GetInstance()._viewNameTutorDic[viewName_] ;
        }
        return null;
    }

    public void Update(Alsanor.Foundation.Json.JSONNode jsonData)
    {
        // All three structures are cleared first, so a repeated Update replaces the data instead
        // of merging it.
        allTutorialCompleteLevel.Clear();
        _tutorialDic.Clear ();
        _viewNameTutorDic.Clear ();

        Alsanor.Foundation.Json.JSONArray content = jsonData.GetCollection ("content");
        for (int i = 0; i < content.Count; ++i) {
            Alsanor.Foundation.Json.JSONNode node = content [i];
            UITutorialInform inform = new UITutorialInform ();

            inform.tutorialId = node ["tutorial_id"].ToString().ToInt();
            inform.openLevelId = node ["open_level_id"].ToString().ToInt();
            inform.completeLevelId = node ["complete_level_id"].ToString().ToInt();
            allTutorialCompleteLevel.Add(inform.completeLevelId);
            inform.triggerView = node ["trigger_view"].ToString();
            inform.eventName = node ["event_name"].ToString();
            // levelId falls back to the completion level when no open level is set. For example,
            // open 0 and complete 12 give 12, while open 5 gives 5.
            inform.levelId = inform.openLevelId == 0 ? inform.completeLevelId : inform.openLevelId;

            // The per-view list is created the first time a trigger view appears, and every later
            // tutorial for that view is appended to it.
            if(!_viewNameTutorDic.ContainsKey(inform.triggerView)) {
                _viewNameTutorDic.Add(inform.triggerView, new List<int>());
            }
            _viewNameTutorDic[inform.triggerView].Add(inform.tutorialId);

            Alsanor.Foundation.Json.JSONArray jsonStepArray = node.GetCollection ("steps");

            for (int j = 0; j < jsonStepArray.Count; ++j) {
                Alsanor.Foundation.Json.JSONNode jsonStepNode = jsonStepArray [j];
                UITutorialStepInform stepInform = new UITutorialStepInform ();

                stepInform.step = jsonStepNode ["step"].ToString ().ToInt ();
                stepInform.viewName = jsonStepNode ["view_name"].ToString ();
                stepInform.words = jsonStepNode ["words"].ToString ();
                stepInform.characterName = jsonStepNode ["character_name"].ToString ();
                stepInform.characterIcon = jsonStepNode ["character_icon"].ToString ();
                stepInform.WordsPos = jsonStepNode ["words_pos"].ToString ();
                stepInform.gameObj = jsonStepNode ["gameobject_name"].ToString ();
                stepInform.showMask = jsonStepNode ["show_mask"].ToString ().ToBool ();
                stepInform.showHand = jsonStepNode ["show_hand"].ToString ().ToBool ();
                stepInform.handRotation_x = jsonStepNode ["hand_rotation_x"].ToString ().ToInt ();
                stepInform.handRotation_y = jsonStepNode ["hand_rotation_y"].ToString ().ToInt ();
                stepInform.handRotation_z = jsonStepNode ["hand_rotation_z"].ToString ().ToInt ();
                stepInform.delayTime = jsonStepNode ["delay_time"].ToString ().ToFloat ();
                // The comma-separated picture book value is split into a list.
                stepInform.openPictureBook = jsonStepNode ["open_picture_book"].ToString ().Split(',').ToArrayList();
                stepInform.funnelTrack = jsonStepNode["funnel_track"].ToString();
                stepInform.disposable = jsonStepNode["disposable"].ToString().ToBool();
                stepInform.voice = jsonStepNode["voice"].ToString().ToInt();
                stepInform.handType = jsonStepNode["hand_type"].ToString().ToInt();
                stepInform.maskAlpha = jsonStepNode["mask_alpha"].ToString().ToFloat();
                // isForce defaults to true. A present but empty is_force keeps it true; otherwise
                // its text is parsed as a bool.
                stepInform.isForce = true;

                if(jsonStepNode.HasKey("is_force"))
                {
                    stepInform.isForce = string.IsNullOrEmpty(jsonStepNode["is_force"].ToString()) ? true : jsonStepNode["is_force"].ToString().ToBool();
                }
                inform.steps.Add (stepInform);
            }
            // Dictionary.Add throws if a tutorial ID repeats, so IDs must be unique in the data.
            _tutorialDic.Add (inform.tutorialId, inform);
        }
    }
}
