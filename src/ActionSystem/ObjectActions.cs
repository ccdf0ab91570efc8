using UnityEngine;

/// <summary>
/// Holds an object's actions (see ActionExtensions.GetActions) and runs them every frame.
/// </summary>
public class ObjectActions : MonoBehaviour
{
    public readonly ActionSystem.ActionGroup Actions = new ActionSystem.ActionGroup(false);

    void Update()
    {
        Actions.Update(Time.deltaTime);
    }
}
