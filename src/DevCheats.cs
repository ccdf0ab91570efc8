/*
 * Debug hotkeys read each frame that dispatch cheat events on the game session: music volume
 * through SoundManager, forcing a tray change for either player, line clears, the ABCheat flag, AI
 * autoplay and the keyboard toggle. Button-named cheats use Unity input manager names set in the
 * inspector, the rest fixed keys. Update is one else-if chain, so at most one cheat fires per
 * frame, the first match in order winning.
 */
using UnityEngine;


public class DevCheats : MonoBehaviour
{
    /// <summary>
    /// Set in Awake through GGUtils.SetInstance; ToggleDevCheats reads and toggles it.
    /// </summary>
    public static DevCheats Instance;
    public string ResetInput;
    public string ToggleTimersInput;
    public string LowerMusicVolumeInput;
    public string RaiseMusicVolumeInput;
    public string LowerSFXVolumeInput;
    public string RaiseSFXVolumeInput;
    public string DefaultVolumeInput;

    /// <summary>
    /// Input manager button names; each fires only on the frame its button goes down.
    /// </summary>
    public string P1LosesInput;
    public string P2LosesInput;

    public string P1PowerInput;
    public string P2PowerInput;

    public string P1AIStepInput;
    public string P2AIStepInput;

    public float VolumeAdjustmentValue = 0.1f;

    private int[] traySize = new int[2];

    private void Awake()
    {
        GGUtils.SetInstance(ref Instance, this);

        traySize[0] = 8;
        traySize[1] = 8;
    }

    private void Start()
    {
    }

    public void OnAIProxy(int i)
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if(Input.GetButtonDown(LowerMusicVolumeInput))
        {
            SoundManager.Instance.LowerMusic();
        }

        else if(Input.GetButtonDown(RaiseMusicVolumeInput))
        {
            SoundManager.Instance.RaiseMusic();
        }

        else if(Input.GetButtonDown(P1LosesInput))
        {
            // Player 1's key sends index 0 and player 2's sends 1.
            EventSystem.DispatchEvent(
                Game.GameSession,
                GameEvents.Board.NextTrayCheat,
                new EventData<int>(0)
            );
        }

        else if(Input.GetButtonDown(P2LosesInput))
        {
            EventSystem.DispatchEvent(
                Game.GameSession,
                GameEvents.Board.NextTrayCheat,
                new EventData<int>(1)
            );
        }
        #region Line clears

        else if(Input.GetKeyDown(KeyCode.T))
        {
            // T, Y and U send LineClearEvent with first argument 0, and I, O and P the same events
            // with 1; the other two arguments are (1,0), (2,1) and (3,3) in that key order.
            EventSystem.DispatchEvent(
                Game.GameSession,
                GameEvents.Board.LineClear,
                new LineClearEvent(
                    0,
                    1,
                    0
                )
            );
        }
        else if(Input.GetKeyDown(KeyCode.I))
        {
            EventSystem.DispatchEvent(
                Game.GameSession,
                GameEvents.Board.LineClear,
                new LineClearEvent(
                    1,
                    1,
                    0
                )
            );
        }
        else if(Input.GetKeyDown(KeyCode.Y))
        {
            EventSystem.DispatchEvent(
                Game.GameSession,
                GameEvents.Board.LineClear,
                new LineClearEvent(
                    0,
                    2,
                    1
                )
            );
        }
        else if(Input.GetKeyDown(KeyCode.O))
        {
            EventSystem.DispatchEvent(
                Game.GameSession,
                GameEvents.Board.LineClear,
                new LineClearEvent(
                    1,
                    2,
                    1
                )
            );
        }
        else if(Input.GetKeyDown(KeyCode.U))
        {
            EventSystem.DispatchEvent(
                Game.GameSession,
                GameEvents.Board.LineClear,
                new LineClearEvent(
                    0,
                    3,
                    3
                )
            );
        }
        else if(Input.GetKeyDown(KeyCode.P))
        {
            EventSystem.DispatchEvent(
                Game.GameSession,
                GameEvents.Board.LineClear,
                new LineClearEvent(
                    1,
                    3,
                    3
                )
            );
        }
        #endregion Line clears
        else if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            // Key 1 sends ABCheat true and key 2 sends false.
            EventSystem.DispatchEvent(
            Game.GameSession,
            GameEvents.Board.ABCheat,
            new EventData<bool>(true)
            );
        }
        else if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            EventSystem.DispatchEvent(
            Game.GameSession,
            GameEvents.Board.ABCheat,
            new EventData<bool>(false)
            );
        }
        else if(Input.GetButtonDown(P1AIStepInput))
        {
            // P1AIStepInput sends SetAutoplay true and P2AIStepInput false; the event carries no
            // player, so each listening AIInput turns on or off.
            EventSystem.DispatchEvent(
            Game.GameSession,
            GameEvents.AI.SetAutoplay,
            new EventData<bool>(true)
            );
        }
        else if(Input.GetButtonDown(P2AIStepInput))
        {
            EventSystem.DispatchEvent(
            Game.GameSession,
            GameEvents.AI.SetAutoplay,
            new EventData<bool>(false)
            );
        }
        else if(Input.GetKeyDown(KeyCode.L))
        {
            // ToggleKeyboard is dispatched with no data.
            EventSystem.DispatchEvent(
            Game.GameSession,
            GameEvents.Cheats.ToggleKeyboard,
            null
            );
        }
    }
}
