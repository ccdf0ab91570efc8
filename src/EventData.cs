/// <summary>
/// Holds no data; the shared parameter type passed to event handlers.
/// </summary>
public class EventData
{
    public EventData() { }
}
