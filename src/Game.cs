using UnityEngine;

/// <summary>
/// Session-wide state shared by every scene.
/// </summary>
public static class Game
{
    private static GameObject gameSession_;

    /// <summary>
    /// Host of the session-wide events. Created on first use, kept across scene loads, and created
    /// again if it was destroyed (listeners connected to the old one are lost with it).
    /// </summary>
    public static GameObject GameSession
    {
        get
        {
            // A destroyed session compares equal to null, so it is replaced here.
            if (gameSession_ == null)
            {
                gameSession_ = new GameObject("GameSession");
                Object.DontDestroyOnLoad(gameSession_);
            }
            return gameSession_;
        }
    }
}
