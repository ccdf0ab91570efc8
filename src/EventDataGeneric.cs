/// <summary>
/// Payload carrying one value.
/// </summary>
public class EventData<T> : EventData
{
    public T Value;

    public EventData(T value)
    {
        Value = value;
    }
}

/// <summary>
/// Payload carrying two values. It derives from EventData&lt;T1&gt;, so listeners that only need the
/// first value can cast to that (FlyAwayOnCollision and Score read TrayIsSet this way).
/// </summary>
public class EventData<T1, T2> : EventData<T1>
{
    public T2 Value2;

    public EventData(T1 value, T2 value2) : base(value)
    {
        Value2 = value2;
    }
}

/// <summary>
/// Payload carrying three values; castable to the one- and two-value forms.
/// </summary>
public class EventData<T1, T2, T3> : EventData<T1, T2>
{
    public T3 Value3;

    public EventData(T1 value, T2 value2, T3 value3) : base(value, value2)
    {
        Value3 = value3;
    }
}
