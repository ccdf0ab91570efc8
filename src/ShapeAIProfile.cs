using System;

/// <summary>
/// Weights of the placement score: per cleared line, per hole removed, per damaged cell repaired,
/// and a factor on the square of the piece's size.
/// </summary>
[Serializable]
public class ShapeAIHeuristics
{
    public int LineValue = 10;
    public int HoleValue = 2;
    public int RepairValue = 5;
    public float SizeMatters = 0.5f;
}

/// <summary>
/// How a ShapeAIPlayer plays: which attacks it makes and when, how long it thinks, and whether it
/// always takes the best move.
/// </summary>
[Serializable]
public class ShapeAISettings
{
    public bool ElimnationAttacks;
    public bool SimpleAttacks;
    public bool Perfect;
    // Meter power at which it attacks, rerolled by up to AttackVariance after each attack.
    public int AttackThreshold = 5;
    public int AttackVariance = 1;
    // Frames it waits before each placement scan.
    public int FramesDelay = 20;
    public int FramesVariance = 5;
    public ShapeAIHeuristics HeuristicParams = new ShapeAIHeuristics();
}

/// <summary>
/// The settings of one AI difficulty, sent to every ShapeAIPlayer by AIProfileConfig's LoadProfile.
/// lowerBound and upperBound are the fractions of the sorted move list a non-perfect player picks
/// from.
/// </summary>
[Serializable]
public class ShapeAIProfile
{
    public AIDifficulty Label;
    public ShapeAISettings Settings = new ShapeAISettings();
    public float lowerBound = 0.5f;
    public float upperBound = 1;
    public int GuessesPerUpdate = 20;
}
