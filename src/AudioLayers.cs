/// <summary>
/// Names of the SoundManager layers. They are const so they can be default parameter values, and
/// each must match a LayerClip name set in the inspector.
/// </summary>
public static class AudioLayers
{
    public const string SFX            = "SFX";
    public const string UI             = "UI";
    public const string GameMusic      = "GameMusic";
    public const string GameIntroMusic = "GameIntroMusic";
    public const string MenuMusic      = "MenuMusic";
}
