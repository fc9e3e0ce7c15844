namespace Alsanor.Utils
{
    /// <summary>
    /// An easing curve: the value at time t of a change by c from b that lasts d.
    /// </summary>
    public delegate float EquationDelegate(float t, float d, float b, float c);
}
