namespace Alsanor.Hex4
{
    /// <summary>
    /// Energy model injected next to the user; the energy values themselves live on IUser.
    /// </summary>
    public interface IEnergy
    {
    }
}
