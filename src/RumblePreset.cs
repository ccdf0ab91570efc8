/// <summary>
/// Controller rumble patterns sent with RumbleEventData; PlayerInput maps each to a strength and
/// length.
/// </summary>
public enum RumblePreset
{
    Attack,
    Damage,
    FullPower,
    Mark,
    PickUp,
    Place,
    Clear,
    Multiclear,
    TrayHit
}
