/*
 * Extends IMediatableView with the hooks a view needs around loading and orientation.
 */
using Alsanor.Strange.Mediators;
namespace Alsanor.Hex4
{
    public interface IWireableView : IMediatableView
    {
        /// <summary>
        /// orientatedView has only a setter, so the view receives it but callers cannot read it
        /// back.
        /// </summary>
        IOrientatedView orientatedView { set; }
        void Refresh();
        void HideWhenLoading();
        void ShowAfterLoading();
        void UnlockUI();
    }
}
