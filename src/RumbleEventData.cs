/// <summary>
/// Rumble request for one player index: a preset and an intensity that defaults to 1.
/// </summary>
public class RumbleEventData : EventData
{
    public int Player;
    public RumblePreset Preset;
    public int Intensity;

    public RumbleEventData(int player, RumblePreset preset, int intensity = 1)
    {
        Player = player;
        Preset = preset;
        Intensity = intensity;
    }
}
