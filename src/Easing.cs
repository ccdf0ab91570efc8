/// <summary>
/// Easing curves mapping t in 0..1 to a progress value, used by Tween and the cursor animations.
/// All start at 0; all but LinearReturn end at 1.
/// </summary>
public static class Easing
{
    public delegate float EaseFunc(float t);

    public static float Linear(float t)
    {
        return t;
    }

    /// <summary>
    /// Goes 0 to 1 and back: 1 at t = 0.5, 0 again at t = 1 (for "go and come back" tweens).
    /// </summary>
    public static float LinearReturn(float t)
    {
        if (t < 0.5f)
            return t * 2f;
        return (1f - t) * 2f;
    }

    public static float QuadIn(float t)
    {
        return t * t;
    }

    public static float QuadOut(float t)
    {
        return t * (2f - t);
    }

    public static float QuadInOut(float t)
    {
        if (t < 0.5f)
            return 2f * t * t;
        return -1f + (4f - 2f * t) * t;
    }

    public static float CubicOut(float t)
    {
        float u = t - 1f;
        return u * u * u + 1f;
    }
}
