using UnityEngine;

/// <summary>
/// Gives a component type a static Instance: the live one in the loaded scenes, found on first use
/// and found again once it is destroyed.
/// </summary>
public class SingletonBehavior<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance_;

    public static T Instance
    {
        get
        {
            if (instance_ == null)
                instance_ = FindObjectOfType<T>();
            return instance_;
        }
    }
}
