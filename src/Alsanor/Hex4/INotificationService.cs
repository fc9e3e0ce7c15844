namespace Alsanor.Hex4
{
    /// <summary>
    /// Local push notifications; the service schedules them itself on pause and quit.
    /// </summary>
    public interface INotificationService
    {
    }
}
