/// <summary>
/// Input device on the selection screen; SelectionSystem casts it to an index 0..2.
/// </summary>
public enum SelectionController
{
    Keyboard = 0,
    Controller1 = 1,
    Controller2 = 2
}
