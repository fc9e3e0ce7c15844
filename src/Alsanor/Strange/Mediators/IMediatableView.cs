namespace Alsanor.Strange.Mediators
{
    /// <summary>
    /// A view that a mediator can be created for; viewId is the prefab id it was made from.
    /// </summary>
    public interface IMediatableView
    {
        string viewId { get; set; }
    }
}
