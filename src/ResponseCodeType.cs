/// <summary>
/// Server result codes; NetWorkComponent compares the HTTP status and the body's code field against
/// these values.
/// </summary>
public class ResponseCodeType
{
	public enum ResponeCode : int
    {
        Success = 200,
        AppUnregister = 201,
        VersionTooLow = 202,
        NeedJsonFormat = 203,
        ParameterWrong = 204,
        TimestampExpire = 205,
        LogReportFailed = 300
    }

}
