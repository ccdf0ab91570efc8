/// <summary>
/// Two values kept together. A reference type: callers hold null for "no pair". Not marked
/// serializable, so inspector-visible fields of this type stay null until assigned.
/// </summary>
public class Pair<T1, T2>
{
    public T1 First;
    public T2 Second;

    public Pair(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }
}
