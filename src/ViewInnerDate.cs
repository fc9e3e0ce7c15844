using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector data blocks shared by the views.
/// </summary>
public class ViewInnerDate
{
    /// <summary>
    /// Item slot: icon, count text on its badge, the slot button and the free price label.
    /// </summary>
    [Serializable]
    public class IcoTextDate
    {
        public GameObject icoObj;
        public Text informTx;
        public Button buttonItem;
        public GameObject freePriceObj;

        public void SetInform(string inform)
        {
            informTx.text = inform;
        }

        public void ShowHideObj(bool isShow)
        {
            icoObj.SetActive(isShow);
        }

        /// <summary>
        /// withBadge also shows or hides the badge the text sits on.
        /// </summary>
        public void ShowHideObjTx(bool isShowObj, bool isShowTx = true, bool withBadge = false)
        {
            icoObj.SetActive(isShowObj);
            informTx.gameObject.SetActive(isShowTx);
            if (withBadge)
            {
                informTx.transform.parent.gameObject.SetActive(isShowTx);
            }
        }

        public void ShowFreePrice(bool isShow)
        {
            freePriceObj.SetActive(isShow);
        }
    }
}
