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

    // Entries of the main menu ("MainMenu" scene): each adds its item to the main menu and builds
    // the containers and the stack object's components it needs.
    static partial void AddVersusMenu(MenuStackSystem stack, MenuContainer main);
    static partial void AddAIMenu(MenuStackSystem stack, MenuContainer main);
    static partial void AddTutorialMenu(MenuStackSystem stack, MenuContainer main);
    static partial void AddHowToPlayMenu(MenuStackSystem stack, MenuContainer main);
    static partial void AddOnlineMenu(MenuStackSystem stack, MenuContainer main);
    static partial void AddOptionsMenu(MenuStackSystem stack, MenuContainer main);

    static void BuildStart()
    {
        Add<Space>(Obj("Level"));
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

    /// <summary>A menu container, named as the stack pushes it.</summary>
    public static MenuContainer Menu(string name, GameObject parent = null)
    {
        return Add<MenuContainer>(Obj(name, parent), c => c.MenuName = name);
    }

    /// <summary>A menu entry; entries run top to bottom by index. Selecting it pushes its value.</summary>
    public static MenuSelectable Item(MenuContainer menu, string label, string value, int index)
    {
        return Add<MenuSelectable>(Obj(label, menu.gameObject), s =>
        {
            s.Label = label;
            s.MenuValue = value;
            s.SelectableIndex = index;
            s.MenuContainer = menu.gameObject;
        });
    }

    /// <summary>Adds a component and sets its inspector values.</summary>
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }
}
