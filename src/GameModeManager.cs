/*
 * Tracks the session's mode, player count, AI settings, input device and which input bindings
 * drive each screen side. It learns all of these only through events connected in Awake. Other
 * code queries it through the static Instance. A SelectionInformation event says which device sits
 * Left or Right, and OnConfigID turns that into PlayerManager input data; GetBindings later hands
 * that data out per player. SetPlayers(1) builds its own selection and dispatches it, so
 * single-player setup flows through the same handler.
 */
using UnityEngine;

public class GameModeManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake through GGUtils.SetInstance.
    /// </summary>
    public static GameModeManager Instance;

    // Mode enum
    public enum GameMode {

        Duel,      // 1 vs 1 - 2 Players
        TutorialPractice,    // 1 player - Timer
        Tutorial,
    }

    public int Players = 2;

    public GameMode Mode;
    public bool   AIOn;
    private bool  AIAutoplay;

    /// <summary>
    /// Stays null until OnConfigID finds a device for that side. GetBindings then falls back to
    /// PlayerManager data slot 3.
    /// </summary>
    private PlayerManager.PlayerData.InputNames p1Bindings;
    private PlayerManager.PlayerData.InputNames p2Bindings;

    private SelectionInformation SelectionInfo;

    private AIDifficulty Difficulty;

    private string CurrentInputDevice;

    void Awake()
    {
        EventSystem.Connect(Game.GameSession, MenuEvents.SelectionInformation, OnConfigID);
        EventSystem.Connect(Game.GameSession, MenuEvents.AIInformation, OnAIInfo);

        EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.TutorialOn, TutorialOn);
        EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.TutorialOff, TutorialOff);

        EventSystem.Connect(Game.GameSession, GameEvents.Input.SetInputDevice, SetInputDevice);
        EventSystem.Connect(Game.GameSession, GameEvents.AI.SetAutoplay, SetAutoplay);

        GGUtils.SetInstance(ref Instance, this);
    }

	void Start () {
		
	}

    void SetAutoplay(EventData evt)
    {
        // The `as` cast gives null for any payload that is not an EventData<bool>, and reading
        // .Value then throws.
        AIAutoplay = (evt as EventData<bool>).Value;
        if (AIAutoplay)
        {
            // Enabling autoplay re-enters through OnAIInfo, which sets Difficulty to Inferno and
            // clears SelectionInfo.
            EventSystem.DispatchEvent(Game.GameSession, MenuEvents.AIInformation, new EventData<AIDifficulty>(AIDifficulty.Inferno));
        } else
		{
			PlayerManager.Instance.AIOff();
		}
       
    }

    public bool IsAutoplayOn()
    {
        return AIAutoplay;
    }

    void SetInputDevice(EventData evt)
    {
        EventData<string> data = (evt as EventData<string>);
        CurrentInputDevice = data.Value;
    }

    public string GetDeviceInput()
    {
        return CurrentInputDevice;
    }
    
    public AIDifficulty GetDifficulty()
    {
        // In tutorial and practice modes the stored Difficulty is ignored, so GetDifficulty
        // returns Vanilla there.
        if (InTutorial())
        {
            // If in the tutorial, if AI Difficulty is on, set what we want here.
            return AIDifficulty.Vanilla;
        }
        return Difficulty;
    }

    public SelectionInformation GetSelection() 
    {
        if (InTutorial())
        {
            // Callers get null during the tutorial, and also after any AIInformation event has
            // cleared SelectionInfo.
            return null;
        }
        return SelectionInfo;
    }
    
	void OnAIInfo(EventData evt)
    {
        // Only SelectionInfo is cleared here; p1Bindings and p2Bindings keep whatever they last
        // held.
        SelectionInfo = null;

        Difficulty = (evt as EventData<AIDifficulty>).Value;
    }

    void OnConfigID(EventData evt)
    {
        SelectionInfo = (evt as EventData<SelectionInformation>).Value;

        // The first matching device in the order Controller1, Controller2, Keyboard wins the Left
        // side. Controller1 maps to data slot 1, Controller2 to slot 0 and Keyboard to slot 2. If
        // no device is Left, p1Bindings keeps its old value. For example, SetPlayers(1) with a
        // gamepad puts Controller1 Left and Controller2 Right, which gives p1 slot 1 and p2 slot
        // 0.
        if (SelectionInfo.Controller1 == SelectionPosition.Left)
        {
            p1Bindings = PlayerManager.Instance.GetPlayerData(1).Inputs;
        }
        else if (SelectionInfo.Controller2 == SelectionPosition.Left)
        {
            p1Bindings = PlayerManager.Instance.GetPlayerData(0).Inputs;
        }
        else if (SelectionInfo.Keyboard == SelectionPosition.Left)
        {
            p1Bindings = PlayerManager.Instance.GetPlayerData(2).Inputs;
        }

        if (SelectionInfo.Controller1 == SelectionPosition.Right)
        {
            p2Bindings = PlayerManager.Instance.GetPlayerData(1).Inputs;
        }
        else if (SelectionInfo.Controller2 == SelectionPosition.Right)
        {
            p2Bindings = PlayerManager.Instance.GetPlayerData(0).Inputs;
        }
        else if (SelectionInfo.Keyboard == SelectionPosition.Right)
        {
            p2Bindings = PlayerManager.Instance.GetPlayerData(2).Inputs;
        }
    }

    /// <summary>
    /// Only players 0 and 1 are handled; any other index returns null.
    /// </summary>
    public PlayerManager.PlayerData.InputNames GetBindings(int player)
    {
        if (player == 0) 
        {
            if (p1Bindings == null)
            {
                 return PlayerManager.Instance.GetPlayerData(3).Inputs;
            }
            return p1Bindings;
        } 
        else if (player == 1) 
        {
            if (Players == 1) 
            {
                // Here player is already 1, so this inner branch is skipped and data slot 1 is
                // returned.
                if (player == 0) {

                    return PlayerManager.Instance.GetPlayerData(1).Inputs;
                }
                return PlayerManager.Instance.GetPlayerData(player).Inputs;
            } 
            else 
            {
                if (p2Bindings == null)
                {
                    return PlayerManager.Instance.GetPlayerData(3).Inputs;
                }
                return p2Bindings;
            }
        }
        return null;
    }

    void TutorialOn(EventData evt)
    {
        // The practice round's intro sends TutorialOn again; the round stays practice.
        if (Mode != GameMode.TutorialPractice)
            Mode = GameMode.Tutorial;
        // Switches to one player, which also dispatches a fresh selection through SetPlayers.
        SetPlayers(1);
    }

    void TutorialOff(EventData evt)
    {
        // Turning the tutorial off returns to Duel from both Tutorial and TutorialPractice.
        Mode = GameMode.Duel;
    }

    public void UpdateAIProxy(int i)
    {
        if (AIOn)
        {
            // Requires a scene object named exactly "Input Manager" that carries a DevCheats
            // component. If either is missing, the next line throws.
            GameObject imgr = GameObject.Find("Input Manager");
            imgr.GetComponent<DevCheats>().OnAIProxy(i);
        }
    }

    public bool InTutorial()
    {
        return (Mode == GameMode.Tutorial || InTutorialPractice());
    }

    public bool InTutorialPractice()
    {
        return (Mode == GameMode.TutorialPractice);
    }

    public void SetPlayers(int players)
    {
        if (players == 1)
        {
            // By default the keyboard takes the left side and Controller2 the right. The string
            // comparison below must match the value stored by SetInputDevice exactly.
            SelectionInformation selectInfo = new SelectionInformation();
            selectInfo.Keyboard = SelectionPosition.Left;
            selectInfo.Controller1 = SelectionPosition.Center;
            selectInfo.Controller2 = SelectionPosition.Right;

            if (GetDeviceInput() == "Gamepad")
            {
                selectInfo.Controller1 = SelectionPosition.Left;
                selectInfo.Keyboard = SelectionPosition.Center;
            }     
            
            // Players is only updated after this dispatch, so a handler running during the
            // dispatch still sees the previous player count.
            EventSystem.DispatchEvent(Game.GameSession, MenuEvents.SelectionInformation, new EventData<SelectionInformation>(selectInfo));
        }

        Players = players;
    }
}
