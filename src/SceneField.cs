using UnityEngine;

/// <summary>
/// A scene chosen in the inspector; it reads as the scene's name.
/// </summary>
[System.Serializable]
public class SceneField
{
    [SerializeField]
    private string sceneName;

    public SceneField(string sceneName)
    {
        this.sceneName = sceneName;
    }

    public string SceneName
    {
        get { return sceneName; }
    }

    public static implicit operator string(SceneField field)
    {
        return field.SceneName;
    }
}
