using SocketIO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Online play: the network objects of the core prefab, pointed at the relay by the "relay" setting, and
/// the online lobby of the main menu (list of players, session id field, connect button).
/// </summary>
public static partial class Scenes
{
    public const string OnlineGame = "Online Game";
    const string SessionStart = "Session Start";

    static string Relay() { return Settings.Get("relay", "http://127.0.0.1:4567"); }

    /// <summary>The network objects that live across scene loads; the core prefab "Prefabs/Core/Space" calls this.</summary>
    public static void AddNetworkCore(GameObject core)
    {
        Add<SocketInterface>(core, s => s.domain = Relay());
        Add<NetBroker>(core, b => b.DispatchSessionConnectOn = SessionStart);
    }

    static partial void AddOnlineMenu(MenuStackSystem stack, MenuContainer main)
    {
        Engine.RegisterScene(OnlineGame, BuildOnlineGame);
        Item(main, "Online", "Online Menu", 4);
        MenuContainer online = Menu("Online Menu");
        Item(online, "Back", "back", 0);
        Add<SetSocketAndInit>(online.gameObject, s => s.CorrectedDomain = Relay());
        GameObject status = Obj("Status", online.gameObject);
        Add<Text>(status);
        Add<OnlineStatusText>(status);

        GameObject entry = Engine.Asset(() =>
        {
            GameObject go = Obj("Player");
            Button button = Add<Button>(go);
            Add<Text>(Obj("Label", go));
            button.onClick.AddPersistentListener(Add<DispatchOnOnlineListEntry>(go), "DispatchOnOnlineClicked");
            return go;
        });
        GameObject content = Obj("Content", Obj("Viewport", Obj("Online List", online.gameObject)));
        Add<Text>(Obj("Refresh", content));
        Add<ActiveLobby>(content, a => { a.ButtonPrefab = entry; a.RefreshWaitTime = 2; });

        GameObject session = Obj("SessionIdentifier", online.gameObject);
        Add<InputField>(session);
        Add<HandleSessionText>(session);

        GameObject connect = Obj("Connect", online.gameObject);
        Add<Text>(Obj("Label", connect), t => t.text = "Connect");
        Add<Button>(connect).onClick.AddPersistentListener(Add<DispatchNetworkMessage>(connect, d => d.InputObject = session), "AttemptCreateSession");

        // ProceedOnEvent seeds the GameState that is there when the session starts.
        Add<GameState>(Obj("Game State", online.gameObject));
        Add<ProceedOnEvent>(Obj(SessionStart, online.gameObject), p => { p.EventName = "SessionCreated"; p.TargetScene = OnlineGame; });
    }

    /// <summary>The game scene, online: player 1 is this side's player, player 2 the other side's, relayed.</summary>
    static void BuildOnlineGame()
    {
        // First, so the channel is online before the piece store starts (it then deals from the session's seed).
        Add<SetNetworkOnlineState>(Obj("Network State"), s => s.OfflineEnabled = false);
        BuildGame();
        StackMenuGlobalRegistry.gameScene_ = OnlineGame;
        // Only player 1 reads this machine's input; player 2 is driven by the other side's relayed inputs.
        foreach (PlayerInput input in GameObject.Find("Player Inputs").GetComponents<PlayerInput>())
            input.enabled = input.PlayerIndex == 0;
    }
}

/// <summary>The start program's read-out of the broker (the game shows none): own client id and players online.</summary>
public class OnlineStatusText : MonoBehaviour
{
    void Update()
    {
        NetBroker broker = NetBroker.Instance;
        GetComponent<Text>().text = broker == null || broker.ClientID == null
            ? "Not connected" : "You are " + broker.ClientID + ", " + broker.PlayersOnline + " online";
    }
}
