/*
 * Attached to a highlighted tutorial button. On NGUI's OnClick message it runs the toNextStep
 * callback, if one is set, and then destroys this component.
 */
using UnityEngine;
using System;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class CommonTutorialHelper : MonoBehaviour
    {
        public Action toNextStep { get; set; }

        void OnClick()
        {
            if (toNextStep != null)
            {
                toNextStep();
            }

            GameObject.Destroy(this);
        }
        
    }
}
