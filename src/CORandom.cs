/// <summary>
/// Seeded random number engine. Each engine has its own sequence, so one user drawing numbers does
/// not change what another gets.
/// </summary>
public class CORandom
{
    // Hands out the seeds of new engines.
    private static readonly System.Random seeds_ = new System.Random();

    private readonly System.Random random_;

    private CORandom(int seed)
    {
        random_ = new System.Random(seed);
    }

    /// <summary>
    /// Creates an engine with a fresh seed.
    /// </summary>
    public static CORandom NewEngine()
    {
        int seed;
        lock (seeds_)
        {
            seed = seeds_.Next();
        }
        return new CORandom(seed);
    }

    /// <summary>
    /// Returns an int in [min, max): the maximum is excluded, and Range(3, 3) gives 3. A max below
    /// min throws ArgumentOutOfRangeException (the AI catches it).
    /// </summary>
    public int Range(int min, int max)
    {
        return random_.Next(min, max);
    }
}
