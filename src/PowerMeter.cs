/*
 * Holds one player's power as a float that fills from line clears. It drains each frame only while
 * an attack has set a drain rate and drain is enabled. Gains made during an attack wait in
 * ReservePower until UsePower zeroes the meter and moves them in. Each frame it sends an updated
 * event, plus warning, power-down and depleted events as the drain crosses whole units.
 */
using UnityEngine;

public class PowerMeter : MonoBehaviour
{
    [HideInInspector]
    public float Power;
    public int PlayerIndex;
    private PlayerManager.PlayerData PlayerData;
    private bool PowerDrainActive = true;
    private float DrainRate;
    private float ReservePower;
    private int Segments;
    private bool MaxPowerFlag;
    /// <summary>
    /// Upper bound on the power added by a single line clear; the tutorial event can change it.
    /// </summary>
    private int PowerGainLimit = 100;

    private void Awake()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.TurnOnPowerDrain, TurnOnPowerDrain);
        EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.TurnOffPowerDrain, TurnOffPowerDrain);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.LineClear, OnLineClear);
        EventSystem.Connect(Game.GameSession, GameEvents.Tutorial.SetLimitPowerGain, OnSetLimitPowerGain);
    }

    private void Start()
    {
        PlayerData = PlayerManager.Instance.RegisterWithPlayer(this, PlayerIndex);
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.PowerMeterAdded, new PowerMeterEvent(this));
        UNUSED.VAR(PlayerData);
    }

    private void OnSetLimitPowerGain(EventData evt)
    {
        PowerGainLimit = ((EventData<int>)evt).Value;
    }

    private void OnDestroy()
    {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.PowerMeterRemoved, new PowerMeterEvent(this));
    }

    private void Update()
    {
        UpdateState();
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.PowerMeterUpdated, new PowerMeterEvent(this));
    }

    private void UpdateState()
    {
        // With no drain rate (outside an attack) or drain switched off, power stays as it is.
        if (DrainRate == 0.0 || !PowerDrainActive)
            return;
        float powerWarning = PlayerManager.Instance.MeterConfig.PowerWarning;
        float magicDrainConst = PlayerManager.Instance.MeterConfig.MagicDrainConst;
        // Whole units held before draining; the small offset makes exactly 3.0 count as 2.
        Segments = (int)(Power - 0.0001f);
        // Drain grows with stored power, e.g. DrainRate 1, const 0.1 and Power 5 drain 1.5 per
        // second.
        float drain = DrainRate + Power * DrainRate * magicDrainConst;
        Power -= drain * Time.deltaTime;
        float trailing = Power - (int)Power;
        // A warning takes precedence. Otherwise, dropping from 3.2 to 2.98 falls below Segments 3
        // and sends a power-down event.
        if (trailing < powerWarning)
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.PowerMeterWarning, new PowerMeterEvent(this));
        else if ((int)Power < Segments)
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.PowerMeterPowerDown, new PowerMeterEvent(this));
        // While DrainRate stays nonzero at zero power, this clamps and sends the depleted event
        // every frame.
        if (Power <= 0.0)
        {
            Power = 0.0f;
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.PowerMeterDepleted, new PowerMeterEvent(this));
        }
    }

    public bool IsMaxed()
    {
        return MaxPowerFlag;
    }

    public bool HasPower(int value)
    {
        return Power >= value;
    }

    public void UsePower()
    {
        // DrainRate is zeroed first so the PowerUp below adds the reserve to Power instead of back
        // to ReservePower.
        DrainRate = 0f;
        Power = 0f;
        if (ReservePower > 0.0)
        {
            PowerUp(ReservePower);
            ReservePower = 0f;
        }
        UpdateMaxPowerFlag();
    }

    public void AttackStart()
    {
        DrainRate = PlayerManager.Instance.MeterConfig.AttackDrain;
    }

    public void PowerUp(float amount)
    {
        float maxPower = PlayerManager.Instance.MeterConfig.MaxPower;
        // During an attack, gains are banked in ReservePower, capped at MaxPower, and leave the
        // live meter untouched.
        if (DrainRate > 0.0)
        {
            ReservePower += amount;
            ReservePower = Mathf.Min(ReservePower, maxPower);
        }
        else
        {
            Power += amount;
            Power = Mathf.Min(Power, maxPower);
            UpdateMaxPowerFlag();
        }
    }

    public void TurnOnPowerDrain(EventData evt)
    {
        PowerDrainActive = true;
    }

    public void TurnOffPowerDrain(EventData evt)
    {
        PowerDrainActive = false;
    }

    public void AttackEnd()
    {
        DrainRate = 0f;
        PlayerManager.Instance.GetPlayerData(PlayerIndex).Controller.AttackCursor.PowerWarningOff();
    }

    private void OnLineClear(EventData evt)
    {
        LineClearEvent lineClearEvent = (LineClearEvent)evt;
        if (lineClearEvent.Player != PlayerIndex)
            return;
        PowerUp(Mathf.Clamp(lineClearEvent.Total, 0, PowerGainLimit));
    }

    /// <summary>
    /// IsMaxed returns this cached flag, which is refreshed here and not by the drain, so it can
    /// lag until the next refresh.
    /// </summary>
    public void UpdateMaxPowerFlag()
    {
        if (Power < 8.0)
            MaxPowerFlag = false;
        else
            MaxPowerFlag = true;
    }
}

public class PowerMeterEvent : EventData
{
    public PowerMeter Meter;

    public PowerMeterEvent(PowerMeter meter)
    {
        Meter = meter;
    }
}
