/*
 * Presents one in-game tutorial step at a time. The dialogue text, speaker name and icon, mask and
 * voice line are each shown or hidden from the step's fields. Each shown step's ID is queued
 * instead of saved: CheckDelaySaveTutorialSteps later commits the queued IDs to the user and
 * raises completion and save events, while ClearTutorialSteps drops them unsaved. A shield-input
 * event turns the mask into a transparent click catcher that blocks the board until it is tapped,
 * then advances the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen.Base;
using Alsanor.Hex4;
using DG.Tweening;
using calmefen;
using System.Collections.Generic;

public class TutorialGameView_UGUI : MonoBehaviour
{
    public Text words = null;
	public Text characterName = null;
    public Image characterIcon = null;
	public GameObject mask = null;
	public GameObject bottomPos = null;
	string CHARACTER_ICON_PATH = "Kikirara/PictureBooks/Tutorial_Icon/";
    string VOICE_PATH = "Kikirara/Audio/Voice/";
    /// <summary>
    /// Tutorial IDs shown since the last save or clear, in display order. A step shown twice is
    /// queued twice.
    /// </summary>
    List<int> _delaySaveTutorialIDs = new List<int>();

    void Awake()
    {
		EventManagerExtensionsClass.AddEvent<TutorialEventArgs.ShieldInputArg>(this, ShieldInputCallBack);
	}

	public void ShowTutorial(GameTutorialConfig.GameTutorialInfo.TutorialStepInfo step)
	{
        _delaySaveTutorialIDs.Add(step.tutorialID);
		// Hidden first, so a step without words leaves the earlier bubble off.
		words.transform.parent.gameObject.SetActive (false);
		if (!string.IsNullOrEmpty(step.words)) 
		{
			words.transform.parent.gameObject.SetActive (true);
			words.text = Localization.GetTextFormat(step.words);
			Typewriter tp1 = words.GetComponent<Typewriter>();
			// Toggling the component off and on makes Unity run its OnDisable and OnEnable again
			// for the new text.
			tp1.enabled =false;
			tp1.enabled =true;
			if(!string.IsNullOrEmpty(step.wordsPos))
			{
				// wordsPos is a child path under this view, and the bubble moves to that child's
				// world position.
				words.transform.parent.transform.position = gameObject.transform.Find(step.wordsPos).transform.position;
			}
		} 
		else 
		{
			words.transform.parent.gameObject.SetActive (false);
		}
		mask.SetActive (step.showMask);
		if (!string.IsNullOrEmpty (step.characterName)) 
		{
			characterName.gameObject.SetActive (true);
			// A colon is added after the localized speaker name.
			characterName.text = Localization.GetTextFormat(step.characterName) + ":";
		} 
		else 
		{
			characterName.gameObject.SetActive (false);
		}

		if (!string.IsNullOrEmpty (step.characterIcon)) 
		{
			characterIcon.gameObject.SetActive (true);
			characterIcon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>(CHARACTER_ICON_PATH + step.characterIcon);
		} 
		else 
		{
			characterIcon.gameObject.SetActive (false);
		}

        // Plays only when the step has a voice and the user's isSeOn flag is on.
        if (step.voice != 0 && ModelInstance.Instance.user.isSeOn)
        {
            // Voice IDs up to 21 map to K-prefixed two-digit names, and higher IDs to L-prefixed
            // names counted from 22. For example, 5 gives K05 and 23 gives L02.
            string vioceFileName = "K" + step.voice.ToString().PadLeft(2, '0');
            if (step.voice > 21){
                vioceFileName = "L" + (step.voice - 21).ToString().PadLeft(2, '0');
            }
            AudioClip voiceClip = calmefen.ResourcesEx.LoadResourcesOrLocal<AudioClip>(VOICE_PATH + vioceFileName);
            ModelInstance.Instance.audioService.audioRegistry.voiceAudioSource.PlayOneShot(voiceClip, 0.7f);
        }
		FunnelTrack (step);
        // Moving the parent to the last sibling puts this view above its siblings in draw order.
        transform.parent.SetAsLastSibling();
	}

	void ShieldInputCallBack(object sender, BaseEventArg arg)
	{
		// Board input stays off and the mask stays transparent until the first tap on the mask.
		GameMediator_UGUI.Instance.boardView.acceptingInput = false;
        mask.GetComponent<Image>().color = new UnityEngine.Color(0, 00, 00, 0);
        mask.GetComponent<Button>().onClick.AddListener(delegate()
                                                        {
			                                                GameMediator_UGUI.Instance.boardView.acceptingInput = true;
                                                            mask.GetComponent<Image>().color = new UnityEngine.Color(0, 0, 0, 255);
            GameMediator_UGUI.Instance.advanceTutorial.Dispatch();
			                    // Removing all listeners after the first tap makes the handler
			                    // one-shot, so each shield event needs its own tap.
			                    mask.GetComponent<Button>().onClick.RemoveAllListeners(); 
		                    });
	}

	void FunnelTrack(GameTutorialConfig.GameTutorialInfo.TutorialStepInfo step)
	{
		List<object> param = new List<object>();
		// A funnel value of "0" or an empty one sends no tracking event.
		if(step.funnelTrack == "0" || string.IsNullOrEmpty(step.funnelTrack))
		{
			return;
		}
		param.Add(step.funnelTrack);
		ModelInstance.Instance.pitayaService.SendLogInfo("funnel_track", param, null, false);
	}

    public void OnUIOpen(BaseEventArg arg)
    {
        ForIPhoneX();
    }

    void ForIPhoneX()
    {
        float height = Screen.height;
        float width = Screen.width;
        float scale = height / width;
        // A height-to-width ratio of 2.0 or more, e.g. 2340/1080 ≈ 2.17, raises the bottom anchor
        // to y = 50. Other screens keep its current position.
        if (scale >= 2.0){
            bottomPos.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 50, 0);
        }
    }

    public void ClearTutorialSteps()
    {
        if (_delaySaveTutorialIDs.Count == 0){
            return;
        }
        _delaySaveTutorialIDs.Clear();
    }

    public void CheckDelaySaveTutorialSteps()
    {
        if (_delaySaveTutorialIDs.Count == 0){
            return;
        }
        var user = ModelInstance.Instance.user;
        for (int i = 0; i < _delaySaveTutorialIDs.Count; ++i)
        {
            user.AddTutorialId(_delaySaveTutorialIDs[i]);
        }
        // Completion is announced after the IDs are on the user and before the queue is cleared.
        // The save event comes last.
        EventManagerExtensionsClass.InvokeEvent(this, new TutorialEventArgs.CompleteTutorialArg());
        _delaySaveTutorialIDs.Clear();

        EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.DateChangeSaveArg());
    }
}
