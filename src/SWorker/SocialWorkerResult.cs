/*
 * Outcome codes for a social worker call; Success is 0 and the default.
 */
namespace SWorker
{
    public enum SocialWorkerResult
    {
        Success,
        NotAvailable,
        Error,
    }
}
