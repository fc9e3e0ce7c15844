namespace Pitaya.Services
{
    /// <summary>
    /// Status values of the server's replies to receipt validation.
    /// </summary>
    public static class PitayaCode
    {
        public const int HTTP_STATUE_OK_200 = 200;
        public const int HTTP_STATUE_ReceiptInvalid_405 = 405;
        public const int HTTP_STATUE_ReceiptError_407 = 407;
        public const int HTTP_STATUE_RepeatOrder_408 = 408;
    }
}
