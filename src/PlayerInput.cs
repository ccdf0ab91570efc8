using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Control = InControl;

// Reads input data and publishes netevents to topic queue
public class PlayerInput : PausableBehavior
{
    public int PlayerIndex;
    // Keep InputStrings in a list like this to preserve ordering
    // For consistent deserialization of events
    private string[] Buttons;
    private string[] Axes;
    private string Axis3;
    private bool[] AxesHeld;
    #region InputStrings
    //These should be 0 1 -1 values
    private string VerticalAxis;
    private string HorizontalAxis;

    private string VerticalAxisKeys;
    private string HorizontalAxisKeys;

    private string VerticalAxisDPad;
    private string HorizontalAxisDPad;

    private string Joystick;

    #endregion InputStrings

    PlayerManager.PlayerData.InputNames Bindings;
    #region Rumble
    private float fullPowerRumble = .2f;
    private float rumble;
    private bool fullPower;
    private bool isPaused;
    private Control.InputDevice device;
    private bool rumbleIsOn;
    private bool dirtyRumble;
    #endregion Rumble

    void Awake()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterUpdated, OnPowerUpdate);
        EventSystem.Connect(Game.GameSession, GameEvents.Input.Rumble, OnRumble);
        EventSystem.Connect(Game.GameSession, GameEvents.GameState.GamePauseStatus, OnPauseUpdate);
    }

    private void OnPauseUpdate(EventData evt)
    {
        var data = (EventData<bool>)evt;

        bool isNowPaused = data.Value;
        if(isPaused == isNowPaused)
        {
            return;
        }
        if(isPaused && !isNowPaused)
        {
            if(rumble > 0)
            {
                rumbleIsOn = false;
                dirtyRumble = true;
            }
        }
        // rumble already happening, we need to remove pt
        else if(rumble > 0)
        {
            // no unpause rumble if none is currently happening
            device.StopVibration();
        }
        isPaused = isNowPaused;
    }

    void Start()
    {
        Bindings = GameModeManager.Instance.GetBindings(PlayerIndex);
        // no other bindings, single player game let the first player have control
        if(GameModeManager.Instance.Players == 1 && PlayerIndex == 1)
        {
            Bindings = null;
        }
        InitInputStrings();
        UNUSED.VAR(Joystick);
        if(Bindings == null)
        {
            return;
        }

        if(Bindings.DeviceID > 1)
        {
            return;
        }
        foreach(var d in Control.InputManager.Devices)
        {
            if(Bindings.DeviceID == d.SortOrder)
            {
                device = d;
            }
        }
    }
    void OnPowerUpdate(EventData evt)
    {
        if(fullPower)
        {
            var powerEvent = evt as PowerMeterEvent;
            if(powerEvent.Meter.Power > 0)
            {
                return;
            }
            if(powerEvent.Meter.PlayerIndex != PlayerIndex)
            {
                return;
            }
            rumble -= fullPowerRumble;
            fullPower = false;
            dirtyRumble = true;
        }
    }
    void OnRumble(EventData evt)
    {
        if(device == null)
        {
            return;
        }
        var data = evt as RumbleEventData;
        if(data.Player != PlayerIndex)
        {
            return;
        }
        Rumble(data);
    }
    private void Rumble(RumbleEventData data)
    {
#if !UNITY_WEBGL
        switch(data.Preset)
        {
            case RumblePreset.Attack:
                StartCoroutine(AddRumble(0.7f, 0.25f));
                break;

            case RumblePreset.Damage:
                StartCoroutine(AddRumble(1.0f, 0.3f + data.Intensity * 0.07f));
                break;

            case RumblePreset.FullPower:
                if(fullPower)
                {
                    break;
                }
                fullPower = true;
                StartCoroutine(AddRumble(fullPowerRumble, 0f));
                break;

            case RumblePreset.Mark:
                StartCoroutine(AddRumble(0.4f + data.Intensity * 0.04f, 0.4f));
                break;

            case RumblePreset.PickUp:
                StartCoroutine(AddRumble(0.15f, 0.1f));
                break;

            case RumblePreset.Place:
                StartCoroutine(AddRumble(0.2f, 0.1f));
                break;

            case RumblePreset.Clear:
                StartCoroutine(AddRumble(0.2f, 0.4f));
                break;

            case RumblePreset.Multiclear:
                StartCoroutine(AddRumble(0.4f, 0.4f));
                break;

            case RumblePreset.TrayHit:
                StartCoroutine(AddRumble(1.0f, 0.5f));
                break;
        }
#else
        UNUSED.VAR(data);
#endif
    }

#if !UNITY_WEBGL
    private IEnumerator AddRumble(float intensity, float duration = 0.1f)
    {
        dirtyRumble = true;
        rumble += intensity;
        if(duration == 0f)
        {
            yield break;
        }
        yield return new WaitForSeconds(duration);
        dirtyRumble = true;
        rumble -= intensity;
    }
#endif // !UNITY_WEBGL

    private void InitInputStrings()
    {
        if(Bindings == null)
        {
            return;
        }

        this.Buttons = new string[7];

        this.Buttons[0] = Bindings.Start;
        this.Buttons[1] = Bindings.Select;
        this.Buttons[2] = Bindings.Attack;
        this.Buttons[3] = Bindings.RotateCAlt;
        this.Buttons[4] = Bindings.RotateCCAlt;
        this.Buttons[5] = Bindings.Drop;
        this.Buttons[6] = Bindings.SelectAlt;

        // Make sure the indexing is consistent with whatever we pass into deserialization for selecting... i.e
        // Currently sending data[0] into PassX(bool = true) breaks invariants
        Axes = new string[2];
        Axes[0] = Bindings.RotateC;
        Axes[1] = Bindings.RotateCC;

        Axis3 = Bindings.RotateA3;

        AxesHeld = new bool[2];

        VerticalAxis = Bindings.Vertical;
        HorizontalAxis = Bindings.Horizontal;

        VerticalAxisKeys = Bindings.VerticalKeys;
        HorizontalAxisKeys = Bindings.HorizontalKeys;

        VerticalAxisDPad = Bindings.VerticalDPad;
        HorizontalAxisDPad = Bindings.HorizontalDPad;
        Joystick = Bindings.MoveCursor;
    }

    // Update is called once per frame
    private void Update()
    {
        if(Bindings == null)
        {
            return;
        }
        HandleRumble();
        HandleButtons();
        HandleJoystick();
        HandleAxes();
    }

    private void HandleRumble()
    {
        if(isPaused)
        {
            return;
        }
        // Adding and taking back the effects' float intensities can leave a tiny remainder
        // instead of 0; the smallest effect is .15.
        if(rumbleIsOn && rumble < 0.01f)
        {
            rumbleIsOn = false;
            device.StopVibration();
        }
        if(dirtyRumble)
        {
            rumbleIsOn = true;
            dirtyRumble = false;
            device.Vibrate(rumble);
        }
    }

    private void HandleJoystick()
    {
        var leftStick = new Vector2(
            Input.GetAxis(HorizontalAxis),
            Input.GetAxis(VerticalAxis)
        );
        leftStick += new Vector2(
            Input.GetAxis(HorizontalAxisKeys),
            Input.GetAxis(VerticalAxisKeys)
        );
        leftStick += new Vector2(
            Input.GetAxis(HorizontalAxisDPad),
            Input.GetAxis(VerticalAxisDPad)
        );
        if(leftStick.sqrMagnitude == 0)
        {
            return;
        }

        leftStick.Normalize();

        EventSystem.DispatchEvent(
            Game.GameSession,
            GameEvents.Input.DirectionInput,
            new EventData<int, Vector2>(PlayerIndex, leftStick)
        );
    }

    private void HandleAxes()
    {
        var choice = new bool[2];

        var axisValue = Input.GetAxis(Axis3);

        if(axisValue > 0)
        {
            choice[1] = true;
        }
        else if(axisValue < 0)
        {
            choice[0] = true;
        }

        for(int i = 0; i < Axes.Length; ++i)
        {
            if(choice[i] || Input.GetAxis(Axes[i]) > 0)
            {
                if(!AxesHeld[i])
                {
                    NetInputManager.Instance.SendInput(Axes[i], PlayerIndex);
                }

                AxesHeld[i] = true;
            }
            else
            {
                AxesHeld[i] = false;
            }
        }
    }

    // This is an optimization detail- reins access to GetButton to entities that were concerned with it
    // Otherwise they would call getButton themselves without any data exchange or buttons(how we ensure determistic input behavior)
    private void HandleButtons()
    {
        for(int i = 0; i < Buttons.Length; i++)
        {
            if(Input.GetButtonDown(Buttons[i]))
            {
                NetInputManager.Instance.SendInput(RemoveEndTags(Buttons[i]), PlayerIndex);
            }
        }
    }

    public PlayerManager.PlayerData.InputNames GetBindings()
    {
        return Bindings;
    }

    // Turns "Attack-1" => "Attack"
    // I wish I could have a custom , min-one regex split symbol for c#
    string RemoveEndTags(string str)
    {
        return str.Split('-')[0];
    }
}
