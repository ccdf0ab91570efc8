using UnityEngine;

public static partial class Scenes
{
    public const string MainMenu = "MainMenu";

    static partial void RegisterMenus()
    {
        Engine.RegisterScene(MainMenu, BuildMainMenu);
        // The splash loads "Game": the main menu.
        Engine.RegisterScene("Game", BuildMainMenu);
    }

    /// <summary>The main menu: a stack that opens "Main Menu" on start; Back pops, Quit quits.</summary>
    static void BuildMainMenu()
    {
        Add<Space>(Obj("Level"));
        Add<PausableState>(Obj("Pausable State"), p => p.CanPause = false);
        Add<ResetGameVariables>(Obj("Reset Game Variables"));
        // Offline again after an online game: local games deal and read input here.
        Add<SetNetworkOnlineState>(Obj("Network State"));
        AddMenuEffects(Obj("Effects"));
        GameObject stackObject = Obj("Menu Stack");
        MenuStackSystem stack = Add<MenuStackSystem>(stackObject, s =>
        {
            s.StackName = "Main";
            s.Commands = new[]
            {
                new TextCommand { Name = "back", EventToDispatch = MenuEvents.PopMenu },
                new TextCommand { Name = "quit", EventToDispatch = MenuEvents.GameQuitEvent },
            };
            s.EscapePopOmit.Add("Main Menu");
        });
        Add<MenuOnStartPushCommand>(stackObject, m => m.MenuToLoad = "Main Menu");
        Add<MenuQuitGame>(stackObject);
        Add<GameMenuPausing>(stackObject);

        MenuContainer main = Menu("Main Menu");
        Add<PlaySoundOnCommand>(main.gameObject);
        AddVersusMenu(stack, main);
        AddAIMenu(stack, main);
        AddTutorialMenu(stack, main);
        AddHowToPlayMenu(stack, main);
        AddOnlineMenu(stack, main);
        AddOptionsMenu(stack, main);
        Item(main, "Quit", "quit", 6);
    }
}
