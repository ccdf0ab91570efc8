using UnityEngine;

/// <summary>
/// Side picked by each controller.
/// </summary>
public class SelectionInformation
{
    /// <summary>
    /// Each controller starts in the centre, meaning no side is picked.
    /// </summary>
    public SelectionPosition Keyboard = SelectionPosition.Center;
    public SelectionPosition Controller1 = SelectionPosition.Center;
    public SelectionPosition Controller2 = SelectionPosition.Center;
}
