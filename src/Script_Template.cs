/*
 * Empty UI lifecycle skeleton taking BaseEventArg; its only action is calling RemoveAllEvent on
 * its GameObject when destroyed.
 */
using UnityEngine;
using calmefen;
using calmefen.Base;

public class Script_Template : MonoBehaviour {
	void Awake () {
	}

    // Use this for initialization
    void Start () {
    }

    public void OnUIInit(BaseEventArg arg)
    {
    }

    public void OnUIOpen(BaseEventArg arg)
    {
    }

    public void OnUIHide(BaseEventArg arg)
    {
    }

    public void OnUIResume(BaseEventArg arg)
    {
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }

	void OnDestroy()
	{
		gameObject.RemoveAllEvent();
	}
}
