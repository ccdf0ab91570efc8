using System;
using UnityEngine;

/// <summary>
/// The scenes and prefabs the code loads by name, built in code from the project's own components
/// with the inspector values the jobs rely on and blank art.
/// </summary>
public static partial class Scenes
{
    public const string StartScene = "Start";

    public static void Register()
    {
        Engine.RegisterScene(StartScene, BuildStart);
        RegisterMenus();
        RegisterGame();
        RegisterTutorial();
    }

    static partial void RegisterMenus();
    static partial void RegisterGame();
    static partial void RegisterTutorial();

    static void BuildStart()
    {
        Add<IntroMenu>(Obj("Splash"));
    }

    /// <summary>A new object, under a parent if one is given.</summary>
    public static GameObject Obj(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>Adds a component and sets its inspector values.</summary>
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }
}
