/*
 * A selectable avatar entry; the selected setter always refreshes the mask, and clicking an
 * unselected item raises SelectHeadItemMsgArg with its headID, while clicking a selected one does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;


public class HeadItem : MonoBehaviour {

    public int headID;
    public Image icon;
    public GameObject mask_;
    private bool _selected;

    public bool selected
    {
        set { _selected = value;  setMask();}
        get { return _selected; }
    }

    public void InitData(int id,Sprite _sp)
    {
        headID = id;
        icon.sprite = _sp;
        // Setting false through the property also hides the mask.
        selected = false;
    }

    public void onClick()
    {
        if (!selected)
        {
            GamingEventArgs.SelectHeadItemMsgArg arg = new GamingEventArgs.SelectHeadItemMsgArg();
            arg.id = headID;
            EventManagerExtensionsClass.InvokeEvent(gameObject,arg);
        }
    }

    public void setMask()
    {
        mask_.SetActive(selected);
    }
}
