/*
 * Unity component that drives automated play. StartAI prepares the result file and then runs each
 * level from startLevel to endLevel, repeatTimes times each. Each run instantiates the game prefab
 * under the GameRoot object. Nothing here calls LoadLevelLoop again, so it must be called from
 * outside after a run finishes to advance. WriteLevelTrack records a run's outcome through
 * AITrackWriter, and UpdateColorChangeNum counts color changes within a run. ExecuteInEditMode
 * makes Awake run in the editor as well.
 */
using System.Collections;
using Alsanor.Hex4;
using UnityEngine;
namespace Hex4AI {
    [ExecuteInEditMode]
    public class AIManager : MonoBehaviour {
        /// <summary>
        /// Set in Awake, so the most recently awakened AIManager is the one reached through
        /// Instance.
        /// </summary>
        public static AIManager Instance;

        [Inject]
        public ILevelList levelList { get; set; }

        public bool isShowUI;

        /// <summary>
        /// Static and shared by all instances; it stays true until DelayStopAI clears it.
        /// </summary>
        public static bool isAIRun;
        public static bool isSpeedUp = true;

        public int startLevel = 1;
        public int endLevel = 1;
        public int repeatTimes = 100;

        private int _currentLevel;
        private int _repeatTimes = 0;

        private int _colorChangenum = 0;

        public string progress = string.Empty;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The track file is set up first, so WriteLevelTrack has a path before any run ends.
        /// </summary>
        public void StartAI() {
            AITrackWriter.Instance.InitTrackFile();

            _currentLevel = startLevel;
            _repeatTimes = 0;
            isAIRun = true;
            LoadLevelLoop();
        }

        /// <summary>
        /// Clears isAIRun half a second after the last run, not at once.
        /// </summary>
        IEnumerator DelayStopAI()
        {
            yield return new WaitForSeconds(0.5f);
            isAIRun = false;
        }

        /// <summary>
        /// Trace with startLevel 1, endLevel 2 and repeatTimes 2: successive calls run level 1 (run
        /// 1), level 1 (run 2), level 2 (run 1) and level 2 (run 2). The fifth call finds level 3
        /// past endLevel, resets the counters and schedules the stop, returning before progress is
        /// updated.
        /// </summary>
        public void LoadLevelLoop() {
            if (_repeatTimes >= repeatTimes) {
                _currentLevel++;
                if (_currentLevel > endLevel) {
                    _currentLevel = 0;
                    _repeatTimes = 0;
                    StartCoroutine(DelayStopAI());
                    return;
                }
                _repeatTimes = 1;
                LoadLevel(_currentLevel);
            } else {
                _repeatTimes++;
                LoadLevel(_currentLevel);
            }

            progress = _currentLevel.ToString() + "/" + _repeatTimes;
        }

        /// <summary>
        /// Resets the per-run color count and sets the level index before the prefab is created.
        /// FindGameObjectWithTag returns null when nothing is tagged GameRoot, and the .transform
        /// access then throws.
        /// </summary>
        void LoadLevel(int currentLevel)
        {
            _colorChangenum = 0;
            levelList.currentLevelIndex = currentLevel;
          
            Transform gameRoot = GameObject.FindGameObjectWithTag("GameRoot").transform;
            GameObject ui = calmefen.ResourcesEx.LoadResourcesOrLocal("Prefabs/Game/Game") as GameObject;
            GameObject obj = GameObject.Instantiate(ui) as GameObject;
            obj.transform.SetParent(gameRoot);
            // The local transform is reset so the game sits at the root's origin with unit scale
            // and no rotation.
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Passes the level, the run number within that level and this run's color-change count.
        /// </summary>
        public void WriteLevelTrack(bool isSuc) {
            AITrackWriter.Instance.WriteLevelTrack(_currentLevel, _repeatTimes, isSuc, _colorChangenum);
        }

       public void TriggerDrag()
       {
           AIDrag.Instance.ExcuteDrag();
       }

       /// <summary>
       /// Incremented once per reported color change and reset to 0 by LoadLevel.
       /// </summary>
       public void UpdateColorChangeNum()
       {
           _colorChangenum++;
       }
    }
}
