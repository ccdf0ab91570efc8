/// <summary>
/// The AI profiles AIProfileConfig.Profiles holds: one per difficulty the menu offers, Vanilla for
/// the tutorial and Inferno for autoplay. Harder ones think faster, pick from higher in the sorted
/// moves and attack at lower power.
/// </summary>
public static class AIProfiles
{
    public static ShapeAIProfile[] All()
    {
        return new ShapeAIProfile[]
        {
            Make(AIDifficulty.Vanilla, false, false, 8, 0, 60, 10, 0.3f, 0.7f),
            Make(AIDifficulty.Easy,    false, false, 6, 2, 45, 15, 0.3f, 0.7f),
            Make(AIDifficulty.Medium,  false, false, 4, 2, 25, 10, 0.6f, 0.9f),
            Make(AIDifficulty.Hard,    true,  false, 3, 1, 10, 5,  0.85f, 1f),
            Make(AIDifficulty.Inferno, true,  true,  2, 1, 3,  2,  1f, 1f),
        };
    }

    static ShapeAIProfile Make(AIDifficulty label, bool elimination, bool perfect, int attackThreshold,
        int attackVariance, int framesDelay, int framesVariance, float lowerBound, float upperBound)
    {
        ShapeAIProfile p = new ShapeAIProfile();
        p.Label = label;
        p.Settings.ElimnationAttacks = elimination;
        p.Settings.Perfect = perfect;
        p.Settings.AttackThreshold = attackThreshold;
        p.Settings.AttackVariance = attackVariance;
        p.Settings.FramesDelay = framesDelay;
        p.Settings.FramesVariance = framesVariance;
        p.lowerBound = lowerBound;
        p.upperBound = upperBound;
        return p;
    }
}
