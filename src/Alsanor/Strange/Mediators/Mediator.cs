namespace Alsanor.Strange.Mediators
{
    /// <summary>
    /// Created by MediateView: view is set and the injections are done before OnRegister; OnRemove
    /// runs when the view's game object is destroyed.
    /// </summary>
    public abstract class Mediator<TView> : IMediator where TView : IMediatableView
    {
        public TView view { get; set; }

        public virtual void OnRegister()
        {
        }

        public virtual void OnRemove()
        {
        }
    }
}
