/// <summary>
/// One queued event's tag, payload and SDK version, the fields Sender saves and reloads.
/// </summary>
public class SdkVersionTagData
{
    public SdkVersionTagData(string tag, object log, int sdkVersion)
    {
        this.tag = tag;
        this.log = log;
        this.sdk_version = sdkVersion;
    }

    public string tag;

    public int sdk_version;

    public object log;
}
