using UnityEngine;

/// <summary>
/// Single instance that tags player input signals and sends them through NetManager.
/// </summary>
public class NetInputManager : MonoBehaviour
{
    public static NetInputManager Instance;

    private void Awake()
    {
        GGUtils.SetInstance(ref Instance, this);
    }
    private void Update()
    {
        // This doesn't really belong here. probably needs it's own block for determining
        // Current device
        if(Input.GetJoystickNames().Length > 0)
        {
            EventSystem.DispatchEvent(
               Game.GameSession,
               GameEvents.Input.SetInputDevice,
               new EventData<string>("Gamepad")
            );
        }
        else
        {
            EventSystem.DispatchEvent(
               Game.GameSession,
               GameEvents.Input.SetInputDevice,
               new EventData<string>("Keyboard")
            );
        }
    }
    public void SendInput(string strData, int player, Vector2 v2Data = new  Vector2(), bool isAi = false)
    {
        // DO NOT localize names here, playerindex
        // is a 0-based index, names might be 1 index.
        string inputSignal;
        // player is 0-based, so player 0 is sent as "input p1".
        inputSignal = "input p" + (player + 1).ToString();
        inputSignal += " " + strData;
        NetManager.Instance.SendEvent(new InputEvent(strData, v2Data), inputSignal);
    }
    // Names the 'isAi' flag differently because it's against strict style guidlines ...
    public void SendInputAI(string strData, int player, Vector2 v2Data = new Vector2())
    {
        SendInput(strData, player, v2Data, true);
    }
}
