/// <summary>
/// UI layers above GlobalConstants.UILayers (Default 0, Middle 1, Top 2), for calmefen.UILayerAttribute.
/// </summary>
public static class UILayer
{
    public const int AutoPlay = 4;
}

public enum strUILayer
{
    Tutorial = 3,
}
