using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial: its entry on the main menu, the slides ("Tutorial", which the tutorial loads beside
/// the game scene) and the objects the game scene holds for it: the tutorial logic on player 1's
/// side, the three highlights, both lifelines and, in the practice round, the practice timer.
/// </summary>
public static partial class Scenes
{
    public const string TutorialScene = "Tutorial";

    // A slide's grid sits here while its step is shown, and below the view otherwise.
    static readonly Vector3 SlideShown = Vector3.zero;
    static readonly Vector3 SlideHidden = new Vector3(0f, -100f, 0f);

    static partial void RegisterTutorial()
    {
        Engine.RegisterScene(TutorialScene, BuildTutorial);
    }

    /// <summary>"Tutorial" sends TutorialOn and loads the game scene.</summary>
    static partial void AddTutorialMenu(MenuStackSystem stack, MenuContainer main)
    {
        Item(main, "Tutorial", "tutorial", 2);
        Add<MenuDispatchTutorialEvent>(stack.gameObject, d =>
        {
            d.LoadCommand = "tutorial";
            d.SceneToLoad = GameScene;
            d.ScoreHardReset = true;
        });
    }

    /// <summary>
    /// A slide per step, named as TutorialLogic jumps to it ("Step1" ... "Step34"): its location
    /// manager moves the sibling "Grid" into view when its name comes, and out on any other.
    /// </summary>
    static void BuildTutorial()
    {
        Add<Space>(Obj("Level"));
        GameObject slides = Obj("Tutorial Slides");
        Add<MenuStateManager>(slides);
        for (int n = 1; n <= 34; n++)
        {
            GameObject step = Obj("Step" + n, slides);
            GameObject grid = Obj("Grid", step);
            grid.transform.position = SlideHidden;
            Add<SpriteRenderer>(Obj("Slide", grid));
            Obj("Canvas", step);
            Add<MenuLocationManager>(Obj("Location", step), l =>
            {
                l.ActiveLocation = SlideShown;
                l.InactiveLocation = SlideHidden;
            });
        }
    }

    /// <summary>
    /// The game scene's tutorial objects. The tutorial reads player 1's input (its PlayerInput
    /// gives the bindings) and steers player 2's AI; the practice round adds the timer.
    /// </summary>
    static void AddTutorialObjects(GameObject hud, SelectionGridLogic tray)
    {
        GameObject inputs = GameObject.Find("Player Inputs");
        TutorialLogic tutorial = Add<TutorialLogic>(Obj("Tutorial Logic"), t =>
        {
            t.Player = System.Array.Find(inputs.GetComponents<PlayerInput>(), i => i.PlayerIndex == 0);
            t.Opponent = GameObject.Find("P2 Controller").GetComponent<AIInput>();
        });
        GameObject.Find("P1 Controller").GetComponent<PlayerController>().Tutorial = tutorial;

        Highlight("Selection", tray.transform.position);
        Highlight("p1Meter", GameObject.Find("P1 Timer").transform.position);
        GameObject p1Health = Obj("p1Health");
        p1Health.transform.position = BoardCentres[0] - new Vector3(4.5f, 0f, 0f);
        Lifeline(0, p1Health);
        Lifeline(1, Highlight("p2Health", BoardCentres[1] + new Vector3(4.5f, 0f, 0f)));

        if (GameModeManager.Instance == null || !GameModeManager.Instance.InTutorialPractice())
            return;
        GameObject timer = Obj("Practice Timer", hud);
        Add<PracticeTimer>(timer, t =>
        {
            t.TimerText = Add<Text>(Obj("Practice Time", timer));
            t.PlayerScore = GameObject.Find("HUD/P1 Score").GetComponent<Score>();
        });
    }

    /// <summary>A frame the tutorial grows to point at a part of the game.</summary>
    static GameObject Highlight(string name, Vector3 position)
    {
        GameObject go = Obj(name);
        go.transform.position = position;
        Add<SpriteRenderer>(Obj("Frame", go));
        Add<HighlightForTutorial>(go, h => h.Name = name);
        return go;
    }

    /// <summary>A player's health bar, which throbs as free rows run out or as the tutorial says.</summary>
    static void Lifeline(int p, GameObject parent)
    {
        GameObject bar = Obj("Lifeline", parent);
        GameObject background = Obj("Background", bar);
        Add<SpriteRenderer>(Obj("Bar", background));
        Add<LifelineEffect>(bar, l =>
        {
            l.PlayerIndex = p;
            l.ThrobSprite = Add<SpriteRenderer>(Obj("Throb", bar));
            l.BGSprite = background.transform;
        });
    }
}
