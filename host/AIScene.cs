using UnityEngine;

/// <summary>
/// The AI's parts of the scenes: the "Versus AI" menu, the AI on a player's object, the profiles and
/// the developer cheats' "Input Manager".
/// </summary>
public static partial class Scenes
{
    // Difficulties the menu offers, with the command each entry pushes.
    static readonly AIDifficulty[] MenuDifficulties = { AIDifficulty.Easy, AIDifficulty.Medium, AIDifficulty.Hard };

    static partial void AddAIMenu(MenuStackSystem stack, MenuContainer main)
    {
        Item(main, "Versus AI", "Menu Versus AI", 1);
        MenuContainer menu = Menu("Menu Versus AI");
        AIStringToDifficulty[] commands = new AIStringToDifficulty[MenuDifficulties.Length];
        for (int i = 0; i < MenuDifficulties.Length; i++)
        {
            string command = "ai " + MenuDifficulties[i].ToString().ToLower();
            Item(menu, MenuDifficulties[i].ToString(), command, i);
            commands[i] = new AIStringToDifficulty { FullCommandString = command, AssociatedDifficulty = MenuDifficulties[i] };
        }
        // Every entry starts a game: the mixer goes to the menu's outro.
        Add<TriggerSnapshotOnSelect>(menu.gameObject, t => t.Snapshot = SoundManager.Instance.MenuOutroSnapshot);
        Add<MenuDispatchAIEvents>(stack.gameObject, d =>
        {
            d.DifficultyCommands = commands;
            d.SceneToLoad = "Game_New";
            d.ScoreHardReset = true;
        });
    }

    /// <summary>
    /// The AI on a player's controller object: AIInput, the strategy it steps and the PieceRep it
    /// shapes attacks with. On player 2 it plays when the player data says AIOn; on both, autoplay
    /// turns it on.
    /// </summary>
    public static void AddAI(GameObject player, int index)
    {
        Add<AIInput>(player, a =>
        {
            a.PlayerIndex = index;
            a.MoveSpeed = 1;
        });
        Add<SAIP_FillLinesFirst>(player, s => s.doesAttack = true);
        Add<PieceRep>(player);
    }

    /// <summary>The profiles AIProfileConfig sends to the AI players.</summary>
    public static void AddAIProfiles(GameObject parent)
    {
        Add<AIProfileConfig>(Obj("AI Profiles", parent), c => c.Profiles = AIProfiles.All());
    }

    /// <summary>
    /// The developer cheats, found by name ("Input Manager"): DevCheats starts off and Shift+C
    /// (ToggleDevCheats) turns it and its indicator on and off. Its keys are the input names below.
    /// </summary>
    public static void AddInputManager(GameObject parent)
    {
        GameObject input = Obj("Input Manager", parent);
        Add<DevCheats>(input, d =>
        {
            d.LowerMusicVolumeInput = "MusicDown";
            d.RaiseMusicVolumeInput = "MusicUp";
            d.P1LosesInput = "P1Loses";
            d.P2LosesInput = "P2Loses";
            d.P1AIStepInput = "AutoplayOn";
            d.P2AIStepInput = "AutoplayOff";
            d.enabled = false;
        });
        SpriteRenderer cheatsOn = Add<SpriteRenderer>(Obj("Cheats On", input));
        Add<ToggleDevCheats>(input, t => t.OnSprite = cheatsOn);
    }

    /// <summary>
    /// The cheat that turns a side-selection slide (the keyboard's) and its button on and off (L with
    /// the cheats on).
    /// </summary>
    public static void AddKeyboardCheat(SelectionSlide slide)
    {
        GameObject button = Obj("Keyboard Button", slide.gameObject);
        Add<ToggleKeyboardCheat>(slide.gameObject, k =>
        {
            k.slideLogic = slide;
            k.buttonCanvas = Add<Canvas>(button);
            k.buttonBGSprite = Add<SpriteRenderer>(Obj("Button Background", button));
            k.buttonBGSpriteShadow = Add<SpriteRenderer>(Obj("Button Shadow", button));
        });
    }
}
