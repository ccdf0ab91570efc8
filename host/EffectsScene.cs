using UnityEngine;
using UnityEngine.UI;
using WorldGrids;
using Dest = BackgroundManager.Destinations;

/// <summary>
/// The menu's background effects: the gradient BackgroundManager with its colours and transitions,
/// and a slide of lazy tiles trailing toward their cells on a world grid.
/// </summary>
public static partial class Scenes
{
    // Hover labels are the menu items' labels as MenuContainer sends them ("HOVER_" + Label); the
    // other two are sent by MenuVerifySelected and TutorialLogic.
    static readonly (string label, Dest destination)[] BackgroundTransitions =
    {
        ("HOVER_Versus", Dest.MENU_PVP), ("HOVER_Versus AI", Dest.MENU_PVAI), ("HOVER_Online", Dest.MENU_GAMEMODE),
        ("HOVER_Options", Dest.MENU_SETTINGS), ("HOVER_Tutorial", Dest.MENU_HOW_TO_PLAY), ("HOVER_How to Play", Dest.MENU_HOW_TO_PLAY),
        ("HOVER_Credits", Dest.MENU_CREDITS), ("HOVER_Quit", Dest.MENU_QUIT_CONFIRM), ("HOVER_Back", Dest.MENU_MAIN),
        ("Go to PvP Game", Dest.GAME_MAIN), ("game to menu", Dest.MENU_MAIN)
    };

    static readonly (Dest destination, Color top, Color bottom)[] BackgroundColors =
    {
        (Dest.MENU_MAIN, new Color(0.2f, 0.4f, 0.8f), new Color(0.05f, 0.1f, 0.3f)),
        (Dest.MENU_PVP, new Color(0.8f, 0.3f, 0.3f), new Color(0.3f, 0.05f, 0.1f)),
        (Dest.MENU_PVAI, new Color(0.3f, 0.7f, 0.4f), new Color(0.05f, 0.25f, 0.1f)),
        (Dest.MENU_GAMEMODE, new Color(0.7f, 0.5f, 0.9f), new Color(0.2f, 0.1f, 0.3f)),
        (Dest.MENU_SETTINGS, new Color(0.6f, 0.6f, 0.6f), new Color(0.2f, 0.2f, 0.2f)),
        (Dest.MENU_HOW_TO_PLAY, new Color(0.9f, 0.8f, 0.3f), new Color(0.3f, 0.25f, 0.05f)),
        (Dest.MENU_CREDITS, new Color(0.3f, 0.8f, 0.8f), new Color(0.05f, 0.25f, 0.25f)),
        (Dest.MENU_QUIT_CONFIRM, new Color(0.4f, 0.1f, 0.1f), new Color(0.1f, 0f, 0f)),
        (Dest.GAME_MAIN, new Color(0.1f, 0.2f, 0.3f), new Color(0f, 0.05f, 0.1f))
    };

    /// <summary>Builds the background manager and the lazy-tile grid under root.</summary>
    public static void AddMenuEffects(GameObject root)
    {
        Image gradient = Add<Image>(Obj("Background", root), i => i.material = new Material(Shader.Find("Gradient")));
        Add<BackgroundManager>(gradient.gameObject, m =>
        {
            m.gradientImage = gradient;
            // The splash loads the main menu as "Game".
            m.sceneDestinations = new[]
            {
                new BackgroundTransitionDestination { scene = new SceneField("MainMenu"), destination = Dest.MENU_MAIN },
                new BackgroundTransitionDestination { scene = new SceneField("Game"), destination = Dest.MENU_MAIN }
            };
            m.colors = System.Array.ConvertAll(BackgroundColors,
                c => new BackgroundColorData { destination = c.destination, top = c.top, bottom = c.bottom });
            m.transitions = System.Array.ConvertAll(BackgroundTransitions,
                t => new BackgroundTransitionData { label = t.label, destination = t.destination });
        });

        // The slide names its grid, populator and tiles after itself; the populator takes the grid
        // of its parent's first child.
        GameObject slide = Obj("MenuGrid", root);
        Add<AutonameSlide>(slide);
        Add<WorldGridAnchor>(Obj("Grid", slide), a =>
        {
            a.Name = slide.name;
            a.Width = 8;
            a.Height = 8;
            a.CenterAnchor = true;
        });
        GameObject tiles = Obj("Tiles", slide);
        Add<GridEffectPopulator>(tiles, p =>
        {
            p.BlockPrefab = LazyBlock();
            p.OverrideWithHeiarchy = true;
            p.DefaultColor = new Color(1f, 1f, 1f, 0.1f);
            p.PositionLag = new GridEffectPopulator.Range { center = 3f, variance = 1f };
            p.ScaleLag = new GridEffectPopulator.Range { center = 3f, variance = 1f };
            p.RotationLag = new GridEffectPopulator.Range { center = 3f, variance = 1f };
        });
        Add<RandomizeLazyTiles>(tiles);
    }

    /// <summary>A block for the populator: a lazy tile with its sprite as first child.</summary>
    static GameObject LazyBlock()
    {
        return Engine.Asset(() =>
        {
            GameObject block = Obj("Block");
            Add<WorldGridTileLazy>(block);
            Add<SpriteRenderer>(Obj("Sprite", block));
            return block;
        });
    }
}
