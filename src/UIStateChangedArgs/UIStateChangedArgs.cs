using UnityEngine;
using calmefen.Base;

namespace UIStateChangedArgs
{
    /// <summary>
    /// Raised by UIManager when a view changes state. uiKey is the view's type name, for example
    /// "VictoryView_UGUI", and uiTarget is the view's root object.
    /// </summary>
    public class OnUIStateChangedBaseArg : BaseEventArg
    {
        public string uiKey = string.Empty;
        public GameObject uiTarget;
    }

    public class OnUIOpenArg : OnUIStateChangedBaseArg
    {}

    public class OnUICloseArg : OnUIStateChangedBaseArg
    {}

    public class OnUIHideArg : OnUIStateChangedBaseArg
    {}

    public class OnUIResumeArg : OnUIStateChangedBaseArg
    {}
}
