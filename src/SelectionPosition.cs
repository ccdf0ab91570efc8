/// <summary>
/// Side a device picked on the PvP selection screen. Left and Right are the player slots 0 and 1
/// (ScoreManager casts slot indices to it); Center means no side.
/// </summary>
public enum SelectionPosition
{
    Left = 0,
    Right = 1,
    Center = 2
}
