/*
 * Boots the game from its start scene and drives it with script lines, each passed to
 * Script.Execute, then reads menus off the named menu stacks. Boot clears every root object and
 * resets the quit flag first, so a test starts from an empty world with quitting off. Selected
 * reads the label of the top menu's current entry. The tests walk the splash, main menu, submenus
 * and quit, and check that a slide reading two input axes moves once per hold.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartProgramTests
{
    /// <summary>Starts the game as the start program does; the script's lines then run one by one.</summary>
    public static void Boot()
    {
        MatchTests.ClearWorld();
        // The quit test sets this flag; resetting it keeps one test's quit from carrying into the
        // next.
        Engine.Quitting = false;
        Scenes.Register();
        Engine.Boot(Scenes.StartScene, typeof(EventHandler).Assembly);
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Script.Execute(line);
    }

    static string Selected(MenuStackSystem stack)
    {
        // Needs a menu on top: Peek returns null on an empty stack, as the pause tests assert, and
        // GetSelected would then be called on null.
        return stack.Peek().GetSelected().Label;
    }

    [Fact]
    public void SplashMainMenuSubmenuBackAndQuit()
    {
        Boot();
        // A Submit this early, during the splash, leaves the Start scene active.
        Run("press Submit", "wait 10");
        Assert.Equal("Start", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Run("wait 60", "press Submit", "wait 60");
        MenuStackSystem stack = StackMenuGlobalRegistry.GetMenuStack("Main");
        Assert.Equal("Main Menu", stack.Peek().MenuName);
        string first = Selected(stack);
        // Up then down returns to the first entry, so each tap moves the selection by exactly one.
        Run("tap Vertical -1");
        Assert.NotEqual(first, Selected(stack));
        Run("tap Vertical 1");
        Assert.Equal(first, Selected(stack));

        // How to Play, the fourth entry: each of its buttons shows its image and hides the others.
        Run("tap Vertical -1", "tap Vertical -1", "tap Vertical -1");
        Assert.Equal("How to Play", Selected(stack));
        Run("press Submit", "wait 5", "click How to Play/Interface", "click How to Play/Controls");
        Assert.Equal("How to Play", stack.Peek().MenuName);
        Assert.False(GameObject.Find("How to Play/Interface/Interface Image").GetComponent<Image>().enabled);
        Assert.True(GameObject.Find("How to Play/Controls/Controls Image").GetComponent<Image>().enabled);
        Run("press Back", "wait 5");

        // Taps up until Options is selected, so the test does not depend on where it sits in the
        // list.
        while (Selected(stack) != "Options")
            Run("tap Vertical -1");
        Run("press Submit", "wait 5");
        Assert.Equal(Scenes.OptionsMenu, stack.Peek().MenuName);
        Run("press Back", "wait 5");
        Assert.Equal("Main Menu", stack.Peek().MenuName);

        while (Selected(stack) != "Quit")
            Run("tap Vertical -1");
        Run("press Submit");
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void SideSlideReadingTwoAxesMovesOncePerHold()
    {
        // Positions is static, so every controller is reset to the centre before the game starts.
        SelectionSystem.Positions = new[] { SelectionPosition.Center, SelectionPosition.Center, SelectionPosition.Center };
        // Runs on every scene load and gives each slide a second input, its first name plus DPad,
        // so one hold is read on two axes.
        System.Action<Scene, LoadSceneMode> twoAxes = (scene, mode) =>
        {
            foreach (SelectionSlide slide in Object.FindObjectsOfType<SelectionSlide>())
                slide.InputNames = new[] { slide.InputNames[0], slide.InputNames[0] + "DPad" };
        };
        SceneManager.sceneLoaded += twoAxes;
        try
        {
            Boot();
            Run("wait 70", "press Submit", "wait 5", "press Submit", "wait 5", "tap p1Horizontal 1", "wait 20");
            Assert.Equal(SelectionPosition.Right, SelectionSystem.GetPosition(SelectionController.Controller1));
            // Held left, the slide leaves the right side for the centre and stays there.
            Run("axis p1Horizontal -1", "wait 5", "axis p1Horizontal 0");
            Assert.Equal(SelectionPosition.Center, SelectionSystem.GetPosition(SelectionController.Controller1));
        }
        finally
        {
            // Unhooked in finally so that scene loads in later tests keep their slides on a single
            // input.
            SceneManager.sceneLoaded -= twoAxes;
        }
    }
}
