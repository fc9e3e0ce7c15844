/// <summary>
/// Holds the same tag, SDK version and payload fields as SdkVersionTagData, set by its constructor.
/// </summary>
public class TagDataWithVwesion
{
    public string tag;

    public int sdk_version;

    public object log;

    public TagDataWithVwesion(string tag, object log, int sdkVersion)
    {
        this.tag = tag;
        this.log = log;
        this.sdk_version = sdkVersion;
    }
}
