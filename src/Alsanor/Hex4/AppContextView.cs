/*
 * On Start, builds an AppContext around this view and calls StartSync.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class AppContextView : MonoBehaviour
    {
        void Start()
        {
            AppContext context = new AppContext(this);

            context.StartSync();
        }
    }
}
