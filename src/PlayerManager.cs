/*
 * Central per-player registry, reached through the static Instance. Players is indexed by player
 * number. Controller, grid, timer and power meter components register themselves through the
 * RegisterWithPlayer overloads. Each call returns the shared PlayerData holding that player's
 * input names, colours, sprites and AI flag. On GameStart every registered controller is enabled
 * and initialized. On any player's lose event all of them are disabled.
 */
using System;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
  public static PlayerManager Instance;

  [Serializable]
  public class PlayerData
  {
    /// <summary>
    /// These four are filled at runtime by RegisterWithPlayer, not in the inspector.
    /// </summary>
    [HideInInspector] public PlayerController Controller;
    [HideInInspector] public PlayerGrid Grid;
    [HideInInspector] public PlayerTimer Timer;
    [HideInInspector] public PowerMeter Meter;

    /// <summary>
    /// Input axis or button names for this player, plus a DeviceID.
    /// </summary>
    public InputNames Inputs;
    [Serializable]
    public class InputNames
    {
      public string Start;
      public string Attack;
      public string Select;
      public string SelectAlt;
      public string Vertical;
      public string Horizontal;
      public string VerticalKeys;
      public string HorizontalKeys;
      public string VerticalDPad;
      public string HorizontalDPad;
      public string RotateCAlt;
      public string RotateCCAlt;
      public string RotateC;
      public string RotateCC;
      public string RotateA3;
      public string Drop;
      public string MoveCursor;

      public int DeviceID;
    }

    public Palette Colors;
    [Serializable]
    public class Palette
    {
      public Color[] GridUnitState;
      public Color Cursor;
      public Color GridUnitCleared;
      public Color TimerTick;
      public Color Text;
      public Color BoardBackground;
    }

    public PlayerTextures Textures;
    [Serializable]
    public class PlayerTextures
    {
      public Sprite[] GridUnitState;
      public Sprite[] HealthTileState;
    }

    public bool AIOn;

  }

  public PlayerData[] Players;

  [Serializable]
  public class PowerMeterConfig
  {
    public float MaxPower = 5f;
    public float AttackDrain = 0.15f;
    public float PowerWarning = 0.42f;
    public float MagicDrainConst = 0.4f;
  }
  /// <summary>
  /// One meter configuration object shared by both players.
  /// </summary>
  public PowerMeterConfig MeterConfig;

  private void Awake()
  {
    GGUtils.SetInstance<PlayerManager>(ref Instance, this);
  }

  public PlayerData GetPlayerData(int playerIndex)
  {
    return this.Players[playerIndex];
  }

  /// <summary>
  /// Assumes a two-player array. It compares by reference with Players[0]; anything that is not
  /// Players[0] gets Players[0] as its opponent.
  /// </summary>
  public PlayerData GetOpponentData(PlayerData playerData)
  {
    if (playerData == this.Players[0])
    {
      return this.Players[1];
    }
    return this.Players[0];
  }

  public PlayerData GetOpponentData(int playerIndex)
  {
    return this.GetOpponentData(this.GetPlayerData(playerIndex));
  }

  /// <summary>
  /// Controllers are enabled first and then each is initialized. Players with no registered
  /// controller are skipped.
  /// </summary>
  public void EnablePlayers()
  {
    this.SetPlayerControllers(true);
    //initialize them
    foreach (var player in this.Players) {
      if (player.Controller != null) {
        player.Controller.Initialize();
      }
    }
  }

  /// <summary>
  /// Switches to one human player with player 2 under AI control. Players[0].AIOn is left as it is.
  /// </summary>
  public void AIOn() {
    GameModeManager.Instance.SetPlayers(1);
    this.Players[1].AIOn = true;
  }

  public void AIOff() {
    GameModeManager.Instance.SetPlayers(2);
    this.Players[0].AIOn = false;
    this.Players[1].AIOn = false;
  }

  public void DisablePlayers()
  {
    this.SetPlayerControllers(false);
  }

  public void SetPlayerControllers(bool enabled)
  {
    foreach (var player in this.Players)
    {
      if (player.Controller != null)
      {
        player.Controller.enabled = enabled;
      }
    }
  }

  private void OnEnable()
  {
    EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterLoseState, OnEnterLoseState);
    EventSystem.Connect(Game.GameSession, GameEvents.GameState.GameStart, this.OnStartGame);
  }

  private void OnDisable()
  {
    EventSystem.Disconnect(Game.GameSession, GameEvents.Player.EnterLoseState, OnEnterLoseState);
    EventSystem.Disconnect(Game.GameSession, GameEvents.GameState.GameStart, this.OnStartGame);
  }

  private void OnStartGame(EventData evt)
  {
    this.EnablePlayers();
  }

  private void OnEnterLoseState(EventData evt)
  {
    // The losing index is read but not used; both players' controllers are disabled whichever
    // player lost.
    int playerIndex = (evt as PlayerEvent).playerIndex;
    UNUSED.VAR(playerIndex);
    this.DisablePlayers();
  }

  /// <summary>
  /// A later registration for the same index replaces the earlier controller; the other overloads
  /// behave the same way for their slot.
  /// </summary>
  public PlayerData RegisterWithPlayer(PlayerController controller, int playerIndex)
  {
    this.Players[playerIndex].Controller = controller;
    return this.Players[playerIndex];
  }

  public PlayerData RegisterWithPlayer(PlayerGrid grid, int playerIndex)
  {
    this.Players[playerIndex].Grid = grid;
    return this.Players[playerIndex];
  }

  public PlayerData RegisterWithPlayer(PowerMeter power, int playerIndex)
  {
    this.Players[playerIndex].Meter = power;
    return this.Players[playerIndex];
  }

  public PlayerData RegisterWithPlayer(PlayerTimer timer, int playerIndex)
  {
    this.Players[playerIndex].Timer = timer;
    return this.Players[playerIndex];
  }
}
