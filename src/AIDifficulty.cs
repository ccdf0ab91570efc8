/// <summary>
/// AI opponent strength, from easiest to hardest. Vanilla is the default (tutorial) profile and
/// Inferno the one autoplay uses. Set in menu inspectors, so the order must not change.
/// </summary>
public enum AIDifficulty
{
    Vanilla = 0,
    Easy,
    Medium,
    Hard,
    Inferno
}
