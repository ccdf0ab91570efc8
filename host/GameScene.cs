/*
 * Builds the local match through Engine registrations: RegisterGame maps the core prefab path to
 * BuildCore and the two scene names to BuildGame and BuildGameMenus, while AddVersusMenu adds the
 * side selection to the main menu stack. BuildGame makes both boards and the tray first, then
 * hands all of them to PlayerSide, which gives each player a placing cursor on its own board and
 * an attack cursor on the other one (index 1 - p). The shared statics Flat, BoardCentres and Cell
 * keep boards, tiles, cursor starts and timers in one frame. Scene names flow as strings:
 * GameScene is the load target of "start pvp" and "rematch", and GameMenus is the name
 * LoadSceneOnStart loads.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using WorldGrids;
using EZCameraShake;

/// <summary>
/// The local match: the core prefab kept across loads ("Prefabs/Core/Space"), the game scene
/// ("Game_New": two boards, the shared piece tray, both players' cursors, meters, timers and
/// HUDs), the game's menus (results, pause, interlude) in a scene of their own that the game loads
/// beside itself, and the side selection reached from the main menu's "Versus".
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Used to register the scene, as StackMenuGlobalRegistry.gameScene_, and as the load target of
    /// both "rematch" and "start pvp", so one edit renames all of them together.
    /// </summary>
    public const string GameScene = "Game_New";
    /// <summary>
    /// Must match what the game's LoadSceneOnStart asks for, or the pause and results menus never
    /// appear.
    /// </summary>
    public const string GameMenus = "GameMenus";

    // Boards lie flat (grid x along world x, grid y along world z), as the cursors move.
    static readonly Quaternion Flat = Quaternion.Euler(new Vector3(90f, 0f, 0f));
    /// <summary>
    /// Mid grey, used both for the middle cell state and for the board background in every palette.
    /// </summary>
    static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);
    /// <summary>
    /// Indexed by player: player 0 sits at x = -6 and player 1 at x = 6, 12 units apart, with the
    /// tray between them at z = -6.
    /// </summary>
    static readonly Vector3[] BoardCentres = { new Vector3(-6f, 0f, 0f), new Vector3(6f, 0f, 0f) };

    /// <summary>
    /// Only registers builders; none of them runs until the engine asks for the resource or scene.
    /// </summary>
    static partial void RegisterGame()
    {
        // Wrapped in Engine.Asset like the other prefab builders here (PieceBlock,
        // AttackTilePrefab, TimerTick).
        Engine.RegisterResource("Prefabs/Core/Space", () => Engine.Asset(BuildCore));
        Engine.RegisterScene(GameScene, BuildGame);
        Engine.RegisterScene(GameMenus, BuildGameMenus);
    }

    // ---- Core prefab ----

    static GameObject BuildCore()
    {
        GameObject core = Obj("Space");
        // This tag is what Space checks for (see BuildGame's note), so without it the core would
        // not be recognised as already present.
        core.tag = "Space";
        Add<GameModeManager>(Obj("Game Mode Manager", core));
        // Players 0 and 2 both use side 0's palette, and players 1 and 3 use side 1's.
        Add<PlayerManager>(Obj("Player Manager", core), m =>
        {
            // Inputs: [0] controller two, [1] controller one (GameModeManager reads them crossed),
            // [2] keyboard, [3] the default before any side selection.
            m.Players = new[] { Player(0, "p2"), Player(1, "p1"), Player(0, "k"), Player(1, "") };
            // Eight matches the eight attack patterns Cursor builds for powers 1..8.
            m.MeterConfig = new PlayerManager.PowerMeterConfig { MaxPower = 8f };
        });
        Add<ScoreManager>(Obj("Score Manager", core));
        AddSound(Obj("Sound Manager", core));
        Add<TextureManager>(Obj("Texture Manager", core), t =>
        {
            // Bare Sprite objects that carry only a name.
            t.DamagedTexture = new Sprite { name = "Damaged" };
            t.SquareGlowTexture = new Sprite { name = "Square Glow" };
            t.IsolatedTexture = new Sprite { name = "Isolated" };
        });
        // A local match, so the net manager is set to run offline.
        Add<NetManager>(Obj("Net Manager", core), n => n.OfflineMode = true);
        Add<NetInputManager>(Obj("Net Input Manager", core));
        Add<Resolver>(Obj("Resolver", core));
        // Both of these are children of core, so the network core and the dev cheats' "Input
        // Manager" live as long as the core does.
        AddNetworkCore(Obj("Network", core));
        AddInputManager(core);
        return core;
    }

    /// <summary>A player's data: palette, sprites and input names starting with prefix.</summary>
    static PlayerManager.PlayerData Player(int side, string prefix)
    {
        // Side 0 is blue and side 1 is orange. For example, Player(1, "p1") yields orange with
        // inputs "p1Start", "p1Attack" and so on, while Player(1, "") yields the bare names
        // "Start", "Attack".
        Color main = side == 0 ? new Color(0.2f, 0.6f, 1f) : new Color(1f, 0.4f, 0.2f);
        // In the palette, main * 0.5f scales alpha as well as RGB, so cell state -1 is half
        // transparent: for side 0 it is (0.1, 0.3, 0.5, 0.5). The five cell sprites line up with
        // the five cell states.
        return new PlayerManager.PlayerData
        {
            Inputs = new PlayerManager.PlayerData.InputNames
            {
                Start = prefix + "Start", Attack = prefix + "Attack", Select = prefix + "Select",
                SelectAlt = prefix + "Select-Alt", Vertical = prefix + "Vertical", Horizontal = prefix + "Horizontal",
                VerticalKeys = prefix + "VerticalKeys", HorizontalKeys = prefix + "HorizontalKeys",
                VerticalDPad = prefix + "VerticalDPad", HorizontalDPad = prefix + "HorizontalDPad",
                RotateCAlt = prefix + "RotateC-Alt", RotateCCAlt = prefix + "RotateCC-Alt",
                RotateC = prefix + "RotateC", RotateCC = prefix + "RotateCC", RotateA3 = prefix + "RotateA3",
                Drop = prefix + "Drop", MoveCursor = prefix + "MoveCursor", DeviceID = 2
            },
            Colors = new PlayerManager.PlayerData.Palette
            {
                // Cell states -2..2.
                GridUnitState = new[] { Color.black, main * 0.5f, Grey, main, Color.red },
                Cursor = main, GridUnitCleared = Color.white, TimerTick = main, Text = main, BoardBackground = Grey
            },
            Textures = new PlayerManager.PlayerData.PlayerTextures
            {
                GridUnitState = Sprites("Cell", 5),
                HealthTileState = Sprites("Health", 3)
            }
        };
    }

    /// <summary>
    /// Returns count sprites named after their index: Sprites("Cell", 5) gives "Cell 0" through
    /// "Cell 4", and a count of 0 gives an empty array.
    /// </summary>
    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite { name = name + " " + i };
        return sprites;
    }

    /// <summary>
    /// The sound manager as the menus set it up (SetUpSound), with the snapshots the game moves
    /// between and a blank clip in every other slot.
    /// </summary>
    static void AddSound(GameObject go)
    {
        // SetUpSound must run first, because the snapshots below take their mixer from the
        // MusicControl it sets up.
        Add<SoundManager>(go, s =>
        {
            SetUpSound(s);
            AudioMixer mixer = s.MusicControl.audioMixer;
            s.GameSnapshot = new AudioMixerSnapshot { name = "Game", audioMixer = mixer };
            s.PauseSnapshot = new AudioMixerSnapshot { name = "Pause", audioMixer = mixer };
            s.MenuSnapshot = new AudioMixerSnapshot { name = "Menu", audioMixer = mixer };
            s.MenuOutroSnapshot = new AudioMixerSnapshot { name = "Menu Outro", audioMixer = mixer };
            // Reflection over SoundManager's public fields fills only the slots that are still
            // empty, so nothing SetUpSound assigned is replaced. For example, an empty AudioClip[]
            // field named X becomes three clips named "X 0", "X 1" and "X 2".
            foreach (FieldInfo f in typeof(SoundManager).GetFields())
            {
                if (f.FieldType == typeof(AudioClip) && f.GetValue(s) == null)
                    f.SetValue(s, new AudioClip { name = f.Name });
                else if (f.FieldType == typeof(AudioClip[]) && ((AudioClip[])f.GetValue(s)).Length == 0)
                    f.SetValue(s, Array.ConvertAll(new[] { 0, 1, 2 }, i => new AudioClip { name = f.Name + " " + i }));
            }
        });
    }

    // ---- Game scene ----

    static void BuildGame()
    {
        // The pause finds the game scene's objects under this name; the online game sets its own.
        StackMenuGlobalRegistry.gameScene_ = GameScene;
        // Nothing tagged "Space" yet: Space brings in the core prefab.
        Add<Space>(Obj("Level"));
        // Standalone objects with no parent; only the HUD texts and the board parts are nested.
        Add<GameState>(Obj("Game State"));
        // Brings the game's menus scene in beside this one.
        Add<LoadSceneOnStart>(Obj("Game Menus Loader"), l => l.SceneName = GameMenus);
        Add<CameraShaker>(Obj("MainCam ShakeLayer"));
        GameObject hud = Obj("HUD");
        Add<GameLevelIntro>(Obj("Intro"), i =>
        {
            i.TextSteps = new[] { "3", "2", "1", "Ready", "Go!", "" };
            i.StartStep = 4;
            i.CountText = Add<Text>(Obj("Countdown", hud));
        });
        // RoundDisplay shares its object with the Text it is added next to.
        Add<RoundDisplay>(Add<Text>(Obj("Round", hud)).gameObject);
        Add<GameSoundLogic>(Obj("Game Sound Logic"));

        // Both boards must exist before any PlayerSide call, because each side's attack cursor is
        // placed on the other player's board.
        WorldGridAnchor[] grids = { Board(0), Board(1) };
        SelectionGridLogic tray = Tray();
        GameObject inputs = Obj("Player Inputs");
        for (int p = 0; p < 2; p++)
        {
            // A copy made for each pass, so the lambda keeps this pass's index whenever Add runs
            // it, rather than the shared loop variable.
            int player = p;
            Add<PlayerInput>(inputs, i => i.PlayerIndex = player);
            PlayerSide(p, grids, tray, hud);
        }
        // BoardVisual must come before Meters, since GameObject.Find locates the "Meters" child it
        // creates under "Robots"; run in the other order, Find returns null.
        BoardVisual();
        Meters(GameObject.Find("Robots/Meters"));
        AddTutorialObjects(hud, tray);
        // Passes null as the parent of the "AI Profiles" object.
        AddAIProfiles(null);
    }

    /// <summary>A player's board: the grid anchor, its 64 tiles and the camera shaker they use.</summary>
    static WorldGridAnchor Board(int p)
    {
        // Named "p1 Player Grid" for player 0 and "p2 Player Grid" for player 1, and placed at
        // that player's entry in BoardCentres.
        GameObject board = Obj("p" + (p + 1) + " Player Grid");
        board.transform.position = BoardCentres[p];
        board.transform.rotation = Flat;
        Add<CameraShaker>(board);
        WorldGridAnchor anchor = Add<WorldGridAnchor>(board, a =>
        {
            a.Name = "p" + (p + 1) + " Board";
            a.Width = 8;
            a.Height = 8;
            a.CenterAnchor = true;
        });
        // Builds 8 x 8 = 64 tiles, matching the anchor's Width and Height; a change to one needs
        // the same change to the other and to Cell.
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                Tile(p, board, x, y);
        // The multi-clear text over the board (it leaves the board on Awake and comes back to show).
        GameObject multiclear = Obj("p" + (p + 1) + " Multiclear", board);
        // The player index and both components live on the multiclear object itself.
        Add<MulticlearText>(multiclear, m =>
        {
            m.player = p;
            m.text = Add<Text>(multiclear);
            m.canvas = Add<Canvas>(multiclear);
        });
        return anchor;
    }

    static void Tile(int p, GameObject board, int x, int y)
    {
        GameObject go = Obj("Tile " + x + "," + y, board);
        // Children sit in the board's local frame, so the board's Flat rotation lays them along
        // world x and z.
        go.transform.localPosition = Cell(x, y);
        Add<WorldGridTile>(go, t =>
        {
            // GridCoord holds the integer cell, while the local position holds its centred offset.
            t.GridCoord = new Vector2(x, y);
            t.GridAnchorObject = board;
        });
        GameObject target = Obj("Target", go);
        SpriteRenderer targeted = Add<SpriteRenderer>(Obj("Targeted", target));
        ParticleSystem clear = Add<ParticleSystem>(Obj("Clear Particles", go));
        Add<ParticleAttraction>(clear.gameObject);
        Add<PlayerTileVisual>(go, t =>
        {
            t.PlayerIndex = p;
            t.TileSprite = Add<SpriteRenderer>(Obj("Tile", go));
            t.TargetedSprite = targeted;
            t.BorderSprite = Add<SpriteRenderer>(Obj("Border", go));
            t.TargetScaleTransform = target.transform;
            t.AttackParticles = Add<ParticleSystem>(Obj("Attack Particles", go));
            t.ClearLineParticles = clear;
            t.PlacementParticles = Add<ParticleSystem>(Obj("Placement Particles", go));
            // The Rigidbody2D goes on the tile object itself, not on one of its sprite children.
            t.RigidBodyRef = Add<Rigidbody2D>(go);
            t.ClearParticlesTarget = go.transform;
        });
    }

    // Local position of cell (x, y) under a centred 8x8 anchor.
    static Vector3 Cell(float x, float y)
    {
        // Centres the grid on its anchor with unit spacing: (0,0) maps to (-3.5,-3.5), (7,7) to
        // (3.5,3.5), and (3,3) to (-0.5,-0.5).
        return new Vector3(x - 3.5f, y - 3.5f, 0f);
    }

    /// <summary>The shared tray: 2x2 slots, the spawner that fills them and its piece store.</summary>
    static SelectionGridLogic Tray()
    {
        GameObject trayObj = Obj("Tray");
        // Placed midway between the boards on x and 6 units toward the camera side on z.
        trayObj.transform.position = new Vector3(0f, 0f, -6f);
        trayObj.transform.rotation = Flat;
        GameObject slots = Obj("Slots", trayObj);
        // Hierarchy order fills column by column: (0,0), (0,1), (1,0), (1,1).
        for (int x = 0; x < 2; x++)
            for (int y = 0; y < 2; y++)
            {
                GameObject slot = Obj("Slot " + x + "," + y, slots);
                // Slots sit 2.5 apart around the tray's centre: x = 0 gives -1.25 and x = 1 gives
                // 1.25, and the same holds for y.
                slot.transform.localPosition = new Vector3(x * 2.5f - 1.25f, y * 2.5f - 1.25f, 0f);
                Add<SelectionItem>(slot);
            }
        // The buckets hold 1, 2, 7, 8 and 9 kinds, and each kind has a count of 2.
        PieceStore store = Add<PieceStore>(trayObj, s =>
        {
            s.OneBucket = Bucket(PieceKind._2_Straight);
            s.TwoBucket = Bucket(PieceKind._3_Straight, PieceKind._3_Corner);
            s.ThreeBucket = Bucket(PieceKind._4_Straight, PieceKind._4_Square, PieceKind._4_T, PieceKind._4_S,
                PieceKind._4_Z, PieceKind._4_L, PieceKind._4_J);
            s.FourBucket = Bucket(PieceKind._5_Straight, PieceKind._5_L, PieceKind._5_P, PieceKind._5_T,
                PieceKind._5_U, PieceKind._5_V, PieceKind._5_L2, PieceKind._5_P2);
            s.FiveBucket = Bucket(PieceKind._5_F, PieceKind._5_N, PieceKind._5_W, PieceKind._5_X,
                PieceKind._5_Y, PieceKind._5_Z, PieceKind._5_F2, PieceKind._5_N2, PieceKind._5_Y2);
            // Pieces drawn per deck from the 2..5-cell buckets; harder shapes come in as a board
            // wears down.
            s.BaseDeckComposition = new[] { 1, 2, 4, 2, 0 };
            // Each deck composition takes one number per bucket and adds up to 9 pieces:
            // 1+2+4+2+0, 1+2+3+2+1 and 1+1+3+2+2.
            s.MidGameDeckComposition = new[] { 1, 2, 3, 2, 1 };
            s.EndGameDeckComposition = new[] { 1, 1, 3, 2, 2 };
        });
        SelectionGridLogic logic = Add<SelectionGridLogic>(trayObj, l =>
        {
            l.GridVisual = slots;
            // Two columns, matching the two columns of slots built above.
            l.Columns = 2;
        });
        Add<PieceSpawner>(trayObj, s =>
        {
            s.GamePieceBlockPrefab = Engine.Asset(PieceBlock);
            s.Store = store;
        });
        return logic;
    }

    /// <summary>
    /// Gives every kind a count of 2. For example, Bucket(_3_Straight, _3_Corner) yields two
    /// entries, and no arguments yields an empty array.
    /// </summary>
    static PieceStore.PieceCount[] Bucket(params PieceKind[] kinds)
    {
        return Array.ConvertAll(kinds, k => new PieceStore.PieceCount { Piece = k, Count = 2 });
    }

    /// <summary>One block of a piece: tagged sprite children and a trail.</summary>
    static GameObject PieceBlock()
    {
        GameObject block = Obj("Piece Block");
        // Each child is named after its tag and tagged with it.
        foreach (string tag in new[] { "PieceBlock", "PieceBorder", "PieceInnerBG", "PieceCutoutMask" })
            Add<SpriteRenderer>(Obj(tag, block)).gameObject.tag = tag;
        Add<ParticleSystem>(Obj("Trail", block));
        return block;
    }

    /// <summary>One player's controller, cursors, grid logic, meter, timer and score board.</summary>
    static void PlayerSide(int p, WorldGridAnchor[] grids, SelectionGridLogic tray, GameObject hud)
    {
        string name = "P" + (p + 1);
        // The placing cursor uses the player's own board (index p); the attack cursor keeps the
        // player's index but moves on the other board, so for p = 0 it targets board 1.
        FreeCursor placing = Cursor(name + " Placing Cursor", p, p, grids[p], false);
        FreeCursor attack = Cursor(name + " Attack Cursor", p, 1 - p, grids[1 - p], true);

        GameObject controllerObj = Obj(name + " Controller");
        GameObject gridCursorObj = Obj("Grid Cursor", controllerObj);
        SpriteRenderer cursorSprite = Add<SpriteRenderer>(Obj("Cursor Sprite", gridCursorObj));
        // The selecting cursor works on the shared tray, not on a board.
        GridCursor gridCursor = Add<GridCursor>(gridCursorObj, c =>
        {
            c.SpriteTransform = cursorSprite.transform;
            c.Sprite = cursorSprite;
            c.SelectionLogic = tray;
        });
        Add<PlayerController>(controllerObj, c =>
        {
            c.PlayerIndex = p;
            c.SelectingCursor = gridCursor;
            c.PlacingCursor = placing;
            c.AttackCursor = attack;
        });
        // The AI parts share the controller object with PlayerController.
        AddAI(controllerObj, p);

        GameObject logic = Obj(name + " Board Logic");
        // The grid logic and the power meter share an object and a player index.
        Add<PlayerGrid>(logic, g => g.PlayerIndex = p);
        Add<PowerMeter>(logic, m => m.PlayerIndex = p);
        GameObject timer = Obj(name + " Timer");
        // For player 0 this is (-6,0,0) + (-2.5,0,-4.5) = (-8.5,0,-4.5), one unit past the board's
        // near edge at z = -3.5.
        timer.transform.position = BoardCentres[p] + new Vector3(-2.5f, 0f, -4.5f);
        Add<PlayerTimer>(timer, t =>
        {
            t.PlayerIndex = p;
            t.MeterTickPrefab = Engine.Asset(TimerTick);
            t.TickSize = new Vector3(0.2f, 0.2f, 1f);
            t.AlertSprite = Add<SpriteRenderer>(Obj("Alert", timer));
        });

        GameObject score = Obj(name + " Score", hud);
        Add<Score>(score, s =>
        {
            s.PlayerIndex = p;
            s.NameText = Add<Text>(Obj(name + " Name", score));
            s.LineText = Add<Text>(Obj(name + " Points", score));
            s.HealthText = Add<Text>(Obj(name + " Health", score));
            // Danger and Bonus start hidden, and only Danger and Trays get starting text.
            s.DangerText = Add<Text>(Obj(name + " Danger", score), t => { t.text = "Danger!"; t.enabled = false; });
            s.BonusText = Add<Text>(Obj(name + " Bonus", score), t => t.enabled = false);
            s.TrayText = Add<Text>(Obj(name + " Trays", score), t => t.text = "Trays");
            // Three entries in each of these arrays, each made with its own object or material.
            s.VictoryMat = Array.ConvertAll(new[] { 0, 1, 2 }, i => new Material(Shader.Find("Standard")) { name = "Tray Light " + i });
            s.BustedLightParticlesPoof = Array.ConvertAll(new[] { 0, 1, 2 }, i => Add<ParticleSystem>(Obj("Poof " + i, score)));
            s.BustedLightParticlesSparks = Array.ConvertAll(new[] { 0, 1, 2 }, i => Add<ParticleSystem>(Obj("Sparks " + i, score)));
        });
    }

    /// <summary>
    /// A free cursor over a board. Its start points per tray sit on the board: cell (3,3) while the
    /// 8x8 and 7x7 trays are in play, (2,2) on the 6x6 one.
    /// </summary>
    static FreeCursor Cursor(string name, int player, int board, WorldGridAnchor grid, bool isAttack)
    {
        GameObject go = Obj(name);
        // Starts at the board's world centre with the board's flat rotation.
        go.transform.position = grid.transform.position;
        go.transform.rotation = Flat;
        GameObject sprite = Obj(isAttack ? "Pattern" : "Sprite", go);
        if (isAttack)
        {
            // Maps power n to _Attack_1 + n - 1, so powers 1..8 give _Attack_1 through _Attack_8.
            // This relies on those eight enum values being consecutive, and all three trays share
            // the one array.
            PieceKind[] patterns = Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, power => PieceKind._Attack_1 + power - 1);
            Add<GenerateAttackPattern>(sprite, g =>
            {
                g.AttackPatternTray1 = patterns;
                g.AttackPatternTray2 = patterns;
                g.AttackPatternTray3 = patterns;
                g.AttackPrefab = Engine.Asset(AttackTilePrefab);
            });
        }
        else
            Add<SpriteRenderer>(go);
        Transform[] starts = new Transform[3];
        for (int t = 0; t < 3; t++)
        {
            starts[t] = Obj(name + " Start " + t, grid.gameObject).transform;
            // Parented to the board, so these are local positions: Cell(3,3) is (-0.5,-0.5,0) for
            // starts 0 and 1, and Cell(2,2) is (-1.5,-1.5,0) for start 2.
            starts[t].localPosition = t < 2 ? Cell(3, 3) : Cell(2, 2);
        }
        return Add<FreeCursor>(go, c =>
        {
            c.PlayerIndex = player;
            c.BoardIndex = board;
            c.Sprite = sprite.transform;
            c.Grid = grid;
            c.DefaultPos = starts;
            c.IsAttackCursor = isAttack;
        });
    }

    /// <summary>A tile of an attack pattern; its trail listens on the pattern's turning child.</summary>
    static GameObject AttackTilePrefab()
    {
        GameObject tile = Obj("Attack Tile");
        GameObject trail = Obj("Trail", tile);
        // The trail's particle system and TrailEffect share the trail child.
        Add<ParticleSystem>(trail);
        Add<TrailEffect>(trail);
        Add<AttackTile>(tile, a =>
        {
            a.Particles = Add<ParticleSystem>(Obj("Particles", tile));
            a.AttackImage = Add<SpriteRenderer>(Obj("Attack Image", tile));
            a.DestroyImage = Add<SpriteRenderer>(Obj("Destroy Image", tile));
        });
        return tile;
    }

    static GameObject TimerTick()
    {
        GameObject tick = Obj("Timer Tick");
        // The tick's sprite is on the tick object itself.
        Add<PowerMeterTick>(tick, t => t.Sprite = Add<SpriteRenderer>(tick));
        return tick;
    }

    /// <summary>
    /// The robots and trays: when a board loses a tray they take it away and set the next one,
    /// which sends TrayIsSet (the controllers wait for it).
    /// </summary>
    static void BoardVisual()
    {
        GameObject robots = Obj("Robots");
        Transform[] Points(string prefix, int count)
        {
            // The index from the zero-filled array is ignored, so all count objects get the same
            // name: Points("p1 Tray", 3) makes three children named "p1 Tray".
            return Array.ConvertAll(new int[count], i => Obj(prefix, robots).transform);
        }
        FlyAwayOnCollision FlyAway(int p)
        {
            GameObject go = Obj("p" + (p + 1) + " Tray Wind", robots);
            // A 3D Rigidbody, unlike the Rigidbody2D on the board tiles.
            Add<Rigidbody>(go);
            return Add<FlyAwayOnCollision>(go, f => f.player = p);
        }
        Add<PlayerBoardVisual>(robots, v =>
        {
            v.RobotAnim = new[] { Add<Animator>(Obj("p1 Robot", robots)), Add<Animator>(Obj("p2 Robot", robots)) };
            v.ArmTarget = Points("Arm", 2);
            v.p1Trays = Points("p1 Tray", 3);
            v.p2Trays = Points("p2 Tray", 3);
            v.p1TraysTargets = Points("p1 Tray Spot", 3);
            v.p2TraysTargets = Points("p2 Tray Spot", 3);
            v.FlyAway = new[] { FlyAway(0), FlyAway(1) };
            // Each duration array has three entries, the same length as each player's tray arrays.
            v.removeDuration = new[] { 0.5f, 1f, 1f };
            v.grabDuration = new[] { 0.3f, 0.3f, 0.3f };
            v.setDuration = new[] { 0.5f, 0.5f, 0.5f };
            // This is the object BuildGame later finds by the path "Robots/Meters".
            v.meterTransforms = Obj("Meters", robots).transform;
        });
    }

    // ---- Game menus (outside the game scene, so pausing leaves them running) ----

    static void BuildGameMenus()
    {
        GameObject stackObject = Obj("Game Menu Stack");
        MenuStackSystem stack = Add<MenuStackSystem>(stackObject, s =>
        {
            s.StackName = "Game";
            // "resume" and "back" both pop the top menu.
            s.Commands = new[]
            {
                new TextCommand { Name = "resume", EventToDispatch = MenuEvents.PopMenu },
                new TextCommand { Name = "back", EventToDispatch = MenuEvents.PopMenu },
            };
            // "Results" is the name of the results menu built below and the name GameLevelOutro
            // gets as ResultsMenu.
            s.EscapePopOmit.Add("Results");
        });
        MenuContainer pause = Menu("Menu Pause");
        Item(pause, "Resume", "resume", 0);
        // The "main menu" command is handled by the second MenuLoadSceneOnCommand, which loads
        // "MainMenu".
        Item(pause, "Main Menu", "main menu", 1);
        Add<GameMenuPausing>(stackObject, g => g.PauseMenu = pause.gameObject);
        Add<GamePauseHandleEvents>(stackObject, g => g.MenuStackSystem = stackObject);
        Add<MenuLoadSceneOnCommand>(stackObject, l =>
        {
            // The results menu's "Rematch" item sends this command, which reloads the game scene
            // with a hard score reset.
            l.SceneLoadCommand = "rematch";
            l.SceneToLoad = GameScene;
            l.ScoreHardReset = true;
            l.DispatchSelectionEvent = true;
        });
        Add<MenuLoadSceneOnCommand>(stackObject, l =>
        {
            l.SceneLoadCommand = "main menu";
            l.SceneToLoad = "MainMenu";
            l.ScoreHardReset = true;
        });
        Add<GameLevelOutro>(stackObject, o =>
        {
            o.MenuStackObject = stackObject;
            o.ResultsMenu = "Results";
        });

        MenuContainer results = Menu("Results");
        Item(results, "Rematch", "rematch", 0);
        Item(results, "Main Menu", "main menu", 1);
        // Each text takes its player's colour (MenuSetResultsText sets the player on each push).
        Text ResultText(string name)
        {
            Text text = Add<Text>(Obj(name, results.gameObject));
            Add<PlayerColoredText>(text.gameObject);
            return text;
        }
        Add<MenuSetResultsText>(results.gameObject, r =>
        {
            r.TitleText = ResultText("Winner");
            r.P1LinesData = ResultText("P1 Lines");
            r.P1MultiData = ResultText("P1 Multiclears");
            r.P1ScoreData = ResultText("P1 Points");
            r.P2LinesData = ResultText("P2 Lines");
            r.P2MultiData = ResultText("P2 Multiclears");
            r.P2ScoreData = ResultText("P2 Points");
            // Groups each player's three data texts for colouring; the title is kept outside both
            // groups.
            r.P1Color = new[] { r.P1LinesData, r.P1MultiData, r.P1ScoreData };
            r.P2Color = new[] { r.P2LinesData, r.P2MultiData, r.P2ScoreData };
        });
        // 5 s after a board loses, the winner scores 10 a second under 600 s and 5000 for the round.
        Add<MenuSetScoreText>(results.gameObject, s =>
        {
            s.TimeValue = 10;
            s.RoundWonValue = 5000;
        });

        // A second stack with no menus or commands of its own, told apart by its name "Interlude".
        Add<MenuStackSystem>(Obj("Interlude Stack"), s => s.StackName = "Interlude");
    }

    // ---- Versus: side selection from the main menu ----

    /// <summary>
    /// "Versus" opens the side selection: each device's slide moves left or right on its own
    /// horizontal axis (keyboard kHorizontal, controllers p1Horizontal and p2Horizontal); "Start"
    /// checks that both sides are taken and then sends "start pvp", which loads the game.
    /// </summary>
    static partial void AddVersusMenu(MenuStackSystem stack, MenuContainer main)
    {
        // Index 0 places "Versus" first, ahead of "Versus AI" at index 1.
        Item(main, "Versus", "Versus Select", 0);
        MenuContainer select = Menu("Versus Select");
        // "Start" takes index 0, and the three slides follow at indices 1 to 3.
        MenuSelectable start = Item(select, "Start", "verify sides", 0);
        Add<MenuVerifySelected>(start.gameObject, v =>
        {
            v.RedispatchOnFail = "sides missing";
            v.RedispatchOnSucceed = "start pvp";
            // Uses the main menu stack's own name, so the redispatched events go back to that
            // stack.
            v.StackSystemName = stack.StackName;
        });
        // Its success starts the music intro (SoundManager.TriggerIntroStart).
        Add<TriggerMusicIntroOnSelect>(start.gameObject, t => t.SuccessEvent = "start pvp");
        // Each device listens only on its own horizontal axis, so the devices move their slides
        // independently.
        Slide(select, stack, "Keyboard", SelectionController.Keyboard, "kHorizontal", 1);
        Slide(select, stack, "Controller 1", SelectionController.Controller1, "p1Horizontal", 2);
        Slide(select, stack, "Controller 2", SelectionController.Controller2, "p2Horizontal", 3);
        Add<MenuDispatchPVPEvents>(stack.gameObject, d =>
        {
            d.SceneLoadCommand = "start pvp";
            d.SceneToLoad = GameScene;
        });
    }

    static void Slide(MenuContainer menu, MenuStackSystem stack, string label, SelectionController device, string axis, int index)
    {
        // The item gets an empty command, because the slide handles its own input.
        MenuSelectable item = Item(menu, label, "", index);
        SelectionSlide slide = Add<SelectionSlide>(item.gameObject, s =>
        {
            s.InputNames = new[] { axis };
            s.ControlType = device;
            s.MenuStackSystem = stack.gameObject;
            s.Background = Add<SpriteRenderer>(Obj(label + " Background", item.gameObject));
            // The slide sits 3 units to either side of the centre x of 0.
            s.AbsoluteOffset = new Vector3(3f, 0f, 0f);
            s.CenterXPosition = 0f;
            s.Velocity = 10f;
        });
        // Only the keyboard slide gets the toggle cheat.
        if (device == SelectionController.Keyboard)
            AddKeyboardCheat(slide);
    }
}
