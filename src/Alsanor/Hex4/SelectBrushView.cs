/*
 * Editor brush picker that clones a text template per brush and forwards clicks to its mediator
 * through onSelect and onClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The editor's brush picker: a button per brush category.
    /// </summary>
    public class SelectBrushView : ManagedView, ISelectBrushView
    {
        public Text brushModel;

        public event Action onClose;
        public event Action<int> onSelect;

        public void AddBrush(int index, string spriteId)
        {
            // The clone joins the template's parent, so it lands in the same layout; for index 3
            // and "wall" the label reads "3 wall".
            Text brush = Instantiate(brushModel, brushModel.transform.parent);
            brush.gameObject.name = "brush" + index;
            brush.gameObject.SetActive(true);
            brush.text = index + " " + spriteId;
        }

        public void OnClickSelect(int index)
        {
            // With no subscriber the click does nothing.
            if (onSelect != null)
            {
                onSelect(index);
            }
        }

        public void OnClickClose()
        {
            if (onClose != null)
            {
                onClose();
            }
        }
    }
}
