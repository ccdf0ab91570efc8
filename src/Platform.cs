/// <summary>
/// Build targets DeletePerPlatform can remove objects for.
/// </summary>
public enum Platform
{
    Windows,
    WebGL
}
