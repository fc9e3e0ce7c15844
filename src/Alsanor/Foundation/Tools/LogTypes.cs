/*
 * Log callback signature pairing a message with a SeverityId; NotSet is 0 and so the default
 * severity.
 */
namespace Alsanor.Foundation.Tools
{
    public delegate void LogHandler(string message, SeverityId severity);

    public enum SeverityId
    {
        NotSet,
        Debug,
        Info,
        Warning,
        Error,
        Silent,
    }
}
