namespace Alsanor.Lambda.Data
{
    /// <summary>
    /// The single value returned by functions that have nothing to return.
    /// </summary>
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }
}
