/// <summary>
/// Passing a value here counts as a use, which keeps the compiler from warning about unused locals
/// or parameters.
/// </summary>
public static class UNUSED
{
    // Call this method to silence warnings about unused variables.
    public static void VAR<T>(T thing) { }
}
