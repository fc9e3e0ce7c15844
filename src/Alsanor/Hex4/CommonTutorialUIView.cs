/*
 * Drives the tutorial overlay. A teacher character slides vertically, a speech bubble shows text,
 * and a step's target panel or button is lifted above a mask and pointed at by a hand.
 * RefreshTutorial stores the step and calls refreshLastStep. The mediator then moves the teacher
 * through ShowTeacherAtPosition and calls Show when it arrives. Show opens input and reparents the
 * highlighted objects under highlight nodes. A click on the highlighted button runs ToNextStep,
 * which restores them before raising toNextStep.
 */
using UnityEngine;
using System;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using System.Collections;
using Alsanor.Strange.Mediators;
using Alsanor.Utils;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
    public class CommonTutorialUIView : MediatableView, ICommonTutorialUIView
    {
        public TutorialSpeechBubble speechBubble;
        public GameObject teacher;

        public GameObject touchMask;

        public GameObject blackMask;


        /// <summary>
        /// Text of the last Show call. Passing the same text again updates the bubble without
        /// replaying its show animation.
        /// </summary>
        private string currentText = string.Empty;

        /// <summary>
        /// Gate for ToNextStep. It is set once the step is displayed and cleared by Reset and by
        /// ToNextStep itself, so a single opening allows only one advance.
        /// </summary>
        private bool acceptInput;

        #region like Fingerhand position change

        public Transform highlightBtNode;
        public Transform highlightNode;

        public Transform tutorialHand;
        public UISprite handSprite;
        public UISprite blackSprite;

        /// <summary>
        /// ShowTeacherAtPosition divides the travel distance by this value to get seconds. For
        /// example, 580 units of travel takes 0.725 s.
        /// </summary>
        const float MAX_DISTANCE = 800.0f;

        const float MAX_DURATION = 1.5f;

        const float SPEED = 800; //pixel per second

        /// <summary>
        /// These hold the highlighted button and panel and the parents they were taken from. The
        /// Check methods set them, and ToNextStep puts the objects back and clears these fields.
        /// </summary>
        private Transform goalButton = null;
        private Transform originButtonParent = null;
        private Transform goalPanel = null;
        private Transform originPanelParent = null;

        /// <summary>
        /// UIPanels under the highlighted objects whose depth was raised by 125. They are kept so
        /// the same panels can be lowered by 125 on release.
        /// </summary>
        private UIPanel[] goalPanels = null;

        private UIPanel[] goalBtPanels = null;

        #endregion


        /// <summary>
        /// Every enable starts with the masks, hand, teacher and bubble hidden and input closed.
        /// </summary>
        private void OnEnable()
        {
            Reset();
        }

        /// <summary>
        /// Empty text only sends the bubble out. With position off, the teacher and bubble are
        /// hidden and input opens at once. Otherwise the bubble is moved to the teacher's height
        /// and input opens after 0.6 s. Both paths then set up the highlight.
        /// </summary>
        public void Show(string text, CharacterPosition position)
        {
            if(text != string.Empty)
            {
                if(position == CharacterPosition.off)
                {
                    speechBubble.gameObject.SetActive(false);
                    teacher.SetActive(false);

                    acceptInput = true;
                    CheckHighlightButton();
                    return;
                }
                else
                {

                    speechBubble.gameObject.SetActive(true);
                    teacher.SetActive(true);

                    speechBubble.SetText(text);
                    // Only new text replays the bubble's show animation.
                    if(text != currentText) speechBubble.Show();
                    StartCoroutine(AcceptInput());


                    Vector3 bPos = speechBubble.transform.localPosition;
                    bPos.y = GetBubblePositionFromCharacter(position);
                    speechBubble.transform.localPosition = bPos;
                }
            }
            else
            {
                speechBubble.JustOut();
            }

            currentText =  text;
        }

        /// <summary>
        /// StopAllCoroutines runs first so a pending AcceptInput or callback from the old step does
        /// not fire. The teacher is hidden only after it slides to the off position.
        /// </summary>
        public void Hide()
        {
            StopAllCoroutines();

            currentViewData = null;
            currentText = string.Empty;
            speechBubble.JustOut();
            // Passing false keeps the teacher active so the slide below can play.
            Reset(false);

            ShowTeacherAtPosition(CharacterPosition.off, () =>
                                  {
                teacher.SetActive(false);
            });
        }

        private IEnumerator AcceptInput()
        {
            yield return new WaitForSeconds(0.6f);
            acceptInput = true;
            CheckHighlightButton();
        }

        private void Reset(bool hideTeach=true)
        {
            acceptInput = false;
            touchMask.SetActive(false);
            blackMask.SetActive(false);
            tutorialHand.gameObject.SetActive(false);

            if(hideTeach)
            {
                teacher.SetActive(false);
            }

            speechBubble.JustOut();
        }

        #region public method

        public float delay { get; set; }

        public TutorialViewData currentViewData { get; set; }

        public Action refreshLastStep { get; set; }

        public Action toNextStep { get; set; }

        /// <summary>
        /// This runs as a coroutine because a change of teacher position first sends the bubble out
        /// and waits 0.4 s.
        /// </summary>
        public void RefreshTutorial(TutorialViewData data)
        {
            StartCoroutine(TimedTutorialStep(data));
        }

        /// <summary>
        /// Each highlighted object goes back to its saved parent, loses the 125 depth it gained,
        /// and its highlight node is reset to identity. toNextStep is called without a null check,
        /// so a listener has to be set before input opens.
        /// </summary>
        public void ToNextStep()
        {
            if(!acceptInput) return;
            acceptInput = false;

            if (goalButton != null)
            {
                goalButton.parent = originButtonParent;
                ResetGoalBtDepth(-125);
                NGUITools.MarkParentAsChanged(goalButton.gameObject);
                goalBtPanels = null;
                goalButton.gameObject.SetActive(true);
                highlightBtNode.localPosition = Vector3.zero;
                highlightBtNode.localScale = Vector3.one;
                tutorialHand.gameObject.SetActive(false);
            }

            if (goalPanel != null)
            {
                goalPanel.parent = originPanelParent;
                NGUITools.MarkParentAsChanged(goalPanel.gameObject);
                ResetGoalDepth(-125);
                goalPanels = null;
                goalPanel.gameObject.SetActive(true);
                highlightNode.localPosition = Vector3.zero;
                highlightNode.localScale = Vector3.one;
            }


            originButtonParent = null;
            originPanelParent = null;
            goalButton = null;
            goalPanel = null;

            toNextStep();
        }

        /// <summary>
        /// Travel time is distance / MAX_DISTANCE, raised to at least delay. Moving from bottom
        /// (-580) to top (580) gives 1160 / 800 = 1.45 s. A teacher already in place gives 0, so
        /// delay decides when callback fires.
        /// </summary>
        public void ShowTeacherAtPosition(CharacterPosition position, Action callback)
        {
            teacher.SetActive(true);
            float yPos = GetBubblePositionFromCharacter(position);

            float distance = Mathf.Abs(teacher.transform.localPosition.y - yPos);
            float time = distance / MAX_DISTANCE;

            time = Math.Max(delay, time);

            if(callback != null)
            {
                StartCoroutine(DelayCallback(callback, time));
            }

            SetCharactersVerticalPosition(time, yPos);
        }

        /// <summary>
        /// The path is resolved among the children of this view's parent.
        /// </summary>
        public Transform FindTransform(string path)
        {
            return transform.parent.Find(path);
        }

        #endregion

        #region new tutorial

        /// <summary>
        /// Places the hand at the target's world position, then shifts it locally by the first
        /// helpingHand offset, if there is one. handIndex picks the sprite. For 1 or 4 the hand is
        /// tilted -50 degrees and the sprite +50; otherwise the signs are swapped.
        /// </summary>
        private void ShowTutorialHand(Vector3 pos)
        {
            Vector3 offset = Vector3.zero;
            if(currentViewData.helpingHand != null && currentViewData.helpingHand.Count > 0)
            {
                Vector2F tempOffset = currentViewData.helpingHand[0];
                offset.x += tempOffset.x;
                offset.y += tempOffset.y;
            }

            tutorialHand.gameObject.SetActive(true);
            tutorialHand.position = pos;
            tutorialHand.localPosition += offset;
            handSprite.spriteName = "guide_hand_" + currentViewData.handIndex;
            handSprite.MakePixelPerfect();
            if(currentViewData.handIndex == 1 || currentViewData.handIndex == 4)
            {
                tutorialHand.transform.localEulerAngles = new Vector3(0, 0, -50);
                handSprite.transform.localEulerAngles = new Vector3(0, 0, 50);
            } else
            {
                tutorialHand.transform.localEulerAngles = new Vector3(0, 0, 50);
                handSprite.transform.localEulerAngles = new Vector3(0, 0, -50);
            }
        }
        #endregion



        #region movePosition

        /// <summary>
        /// Animates the teacher's local y to targetPosition over time seconds.
        /// </summary>
        private void SetCharactersVerticalPosition(float time, float targetPosition)
        {
            StopCoroutine("AnimateContainer");
            StartCoroutine(AnimateContainer(time, targetPosition));
        }

        /// <summary>
        /// Eases the teacher's y from its current value using QuadEaseInOut with elapsed time,
        /// duration, start 0 and change diff. It advances by Time.deltaTime once per fixed update,
        /// then snaps to endValue so the end point is exact. Zero distance exits at once.
        /// </summary>
        private IEnumerator AnimateContainer(float duration, float endValue)
        {
            EquationDelegate equation = Equations.QuadEaseInOut;
            float startValue = teacher.transform.localPosition.y;
            if(startValue == endValue)
            {
                yield break;
            }

            float diff = endValue-startValue;

            float t = 0.0f;
            Vector3 pos = teacher.transform.localPosition;
            while (t < duration) 
            {
                pos.y = startValue + equation(t, duration, 0.0f, diff);
                teacher.transform.localPosition = pos;
                t += Time.deltaTime; 
                yield return new WaitForFixedUpdate();
            }
            pos.y = endValue;
            teacher.transform.localPosition = pos;
        }

        #endregion

        /// <summary>
        /// Runs callback after delay seconds. Hide's StopAllCoroutines cancels it if it is still
        /// waiting.
        /// </summary>
        private IEnumerator DelayCallback(Action callback, float delay)
        {
            yield return new WaitForSeconds(delay);
            callback();
        }

        /// <summary>
        /// The delay set here is the minimum wait before the arrival callback. It is 0.1 s
        /// normally, or 0.2 s plus a 0.4 s pause when the teacher changes position, and data.delay
        /// if that is larger. For example, data.delay 0.5 with a position change gives a 0.4 s
        /// pause and then a delay of 0.5.
        /// </summary>
        private IEnumerator TimedTutorialStep(TutorialViewData data)
        {            
            delay = 0.1f;
            if(currentViewData != null)
            {
                if(currentViewData.position != data.position)
                {
                    delay = 0.2f;
                    speechBubble.JustOut();
                    yield return new WaitForSeconds(0.4f);
                }
            }
            else
            {
                delay = 0.1f;
            }
        
            currentViewData = data;
        
            delay = Math.Max(data.delay, delay);

            refreshLastStep();
            
            // Steps without a highlight button get the full touch mask. With one, the black mask
            // is used, and transparent steps clear its sprite name instead of using common_mask.
            ShowTouchMask(currentViewData.highlightButton == null);
            blackSprite.spriteName = currentViewData.transparent ? string.Empty : "common_mask";
        }

        /// <summary>
        /// The two masks are exclusive: show turns the touch mask on and the black mask off, and
        /// false does the opposite.
        /// </summary>
        private void ShowTouchMask(bool show)
        {
            blackMask.SetActive(!show);
            touchMask.SetActive(show);
        }

        /// <summary>
        /// Moves the step's highlightPanel under highlightNode. The node copies the panel's local
        /// position and scale, the panel is reset to identity inside it, and its UIPanels rise by
        /// 125.
        /// </summary>
        private void CheckHighlightPanel()
        {
            string highlightPanelPath = currentViewData.highlightPanel;
            goalPanel = null;
            if (highlightPanelPath != null)
            {
                goalPanel = FindHighlightUI(highlightPanelPath);
            }

            if (goalPanel != null)
            {
                originPanelParent = goalPanel.parent;
                goalPanel.parent = highlightNode;
                NGUITools.MarkParentAsChanged(goalPanel.gameObject);
                highlightNode.localPosition = goalPanel.localPosition;
                highlightNode.localScale = goalPanel.localScale;
                goalPanel.localPosition = Vector3.zero;
                goalPanel.localScale = Vector3.one;

                goalPanels = goalPanel.GetComponentsInChildren<UIPanel>();
                ResetGoalDepth(125);
                goalPanel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Entries that compare equal to null, destroyed panels included, are skipped.
        /// </summary>
        private void ResetGoalDepth(int addDepth)
        {
            if (goalPanels != null)
            {
                foreach(UIPanel panel in goalPanels)
                {
                    if(panel == null)
                    {
                        continue;
                    }
                    panel.depth += addDepth;
                    panel.sortingOrder += addDepth;
                }
            }
        }

        /// <summary>
        /// Only the last '/' segment is used. It is matched against the names of active objects
        /// tagged Tutorial, and the first match wins; for example, "A/B/Play" finds an object named
        /// Play. Returns null when nothing matches.
        /// </summary>
        private Transform  FindHighlightUI(string path)
        {
            path = path.Trim ();
            string[] strs = path.Split (new char[]{ '/' });
            string nestPath = strs [strs.Length - 1];
            GameObject[] goList = GameObject.FindGameObjectsWithTag("Tutorial");
            
            string name = string.Empty;
            for (int i = 0; i < goList.Length; i++) {
                name = goList[i].gameObject.name;
                if (nestPath.Equals(name)) {
                    return goList[i].transform;
                }
            }
            return null;
        }

        /// <summary>
        /// Panel setup runs first. A button is highlighted only if it has an active UIButton among
        /// its children. In that case it is reparented under highlightBtNode, its panels rise by
        /// 125, and a CommonTutorialHelper on the UIButton's object routes the click to ToNextStep.
        /// The black mask and hand are then shown. Otherwise the full touch mask is used.
        /// </summary>
        private void CheckHighlightButton()
        {
            CheckHighlightPanel();
            string highlightButtonPath = currentViewData.highlightButton;
            goalButton = null;
            if (highlightButtonPath != null)
            {
                goalButton = FindHighlightUI(highlightButtonPath);
            }
            
            if (goalButton != null)
            {

                UIButton component = goalButton.GetComponentInChildren<UIButton>();
                if (component != null && component.gameObject.activeInHierarchy)
                {
                    originButtonParent = goalButton.parent;
                    goalButton.parent = highlightBtNode;

                    highlightBtNode.localPosition = goalButton.localPosition;
                    highlightBtNode.localScale = goalButton.localScale;
                    goalButton.localPosition = Vector3.zero;
                    goalButton.localScale = Vector3.one;

				    CommonTutorialHelper helper = component.gameObject.AddComponent<CommonTutorialHelper>();
                    helper.toNextStep = ToNextStep;

                    goalBtPanels = goalButton.GetComponentsInChildren<UIPanel>();
                    ResetGoalBtDepth(125);

                    NGUITools.MarkParentAsChanged(goalButton.gameObject);
                    goalButton.gameObject.SetActive(true);

                    ShowTouchMask(false);
                    ShowTutorialHand(component.transform.position);
                }
                else
                {
                    goalButton = null;
                    ShowTouchMask(true);
                }
            }
            else
            {
                ShowTouchMask(true);
            }
        }


        private void ResetGoalBtDepth(int addDepth)
        {
            if (goalBtPanels != null)
            {
                foreach(UIPanel panel in goalBtPanels)
                {
                    if(panel == null) continue;

                    panel.depth += addDepth;
                    panel.sortingOrder += addDepth;
                }
            }
        }

        /// <summary>
        /// Maps a character position to a local y used for both the teacher and the bubble.
        /// Unlisted values fall back to -700.
        /// </summary>
        private float GetBubblePositionFromCharacter(CharacterPosition position)
        {
            switch(position)
            {
                case CharacterPosition.bottom:
                return -580f;
                case CharacterPosition.middle:
                return 0f;
                case CharacterPosition.top:
                return 580f;
                case CharacterPosition.off:
                return -1300f;
                default:
                return -700f;
            }
        }

        void OnDestroy()
        {
            ResourcesReloadManager.RemoveAllGafMovies(this.gameObject);
        }
    }
}
