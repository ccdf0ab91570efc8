/// <summary>
/// Inspector data describing the level a scene holds (Space.CurrentLevel).
/// </summary>
[System.Serializable]
public class LevelInfo
{
}
