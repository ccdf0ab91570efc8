/*
 * Shows one player's power as a bar that grows in y-scale from 0 towards 1 while moving from
 * MinPos towards MaxPos, with bubble and glow particles. Only events whose meter belongs to
 * PlayerIndex are handled. Adding a meter builds notch markers and resets the bar, and each update
 * eases the bar towards power divided by the configured maximum. Once the bar nearly fills, the
 * bulb sprites spin and light up.
 */
using UnityEngine;
/// <summary>
/// Displays power meter by altering image sprite size relative to full power value.
/// </summary>
public class PowerMeterVisual_Old : MonoBehaviour
{
    public int PlayerIndex;
    public Transform Bulb;
    public ParticleSystem TopBubs;
    public ParticleSystem MidBubs;
    public ParticleSystem BackGlow;
    public Vector3 MinPos;
    public Vector3 MaxPos;
    public GameObject MeterNotchPrefab;
    public int MeterNotchCount;
    /// <summary>
    /// Read from the bulb's sprite when the meter is added and reapplied whenever full power is
    /// reached.
    /// </summary>
    Color BulbOn;
    Color BulbOff = Color.white;
    float FillRate = 8f;

    void Awake()
    {

        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterAdded, OnPowerMeterAdded);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterUpdated, OnPowerMeterUpdated);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.PowerMeterRemoved, OnPowerMeterRemoved);
    }

    void OnPowerMeterAdded(EventData evt)
    {
        if (!ValidatePowerEvent(evt)) { return; }

        BulbOn = Bulb.GetComponentInChildren<SpriteRenderer>().color;

        GenerateMeterNotches();
        InitMeter();
    }

    void OnPowerMeterUpdated(EventData evt)
    {
        if (!ValidatePowerEvent(evt)) { return; }

        var meterEvt = (PowerMeterEvent)evt;

        var maxPower                = PlayerManager.Instance.MeterConfig.MaxPower;

        SetScale(meterEvt.Meter.Power / maxPower);
    }

    void OnPowerMeterRemoved(EventData evt)
    {
        if (!ValidatePowerEvent(evt)) { return; }
    }

    bool ValidatePowerEvent(EventData evt)
    {
        var powerEvent              = (PowerMeterEvent)evt;

        // Events for any other player's meter are ignored by all three handlers.
        if (PlayerIndex != powerEvent.Meter.PlayerIndex) { return false; }

        return true;
    }

    private void InitMeter()
    {
        // Resets the bar to empty: zero height placed at MinPos.
        Vector3 newScale            = new Vector3(1, 0, 1);
        Vector3 newPos              = MinPos + (MaxPos - MinPos) * 0;
        var change                  = FillRate * Time.deltaTime;

        UNUSED.VAR(change);

        MidBubs.transform.localScale = newScale;
        transform.localPosition     = newPos;
        transform.localScale        = newScale;
    }

    void GenerateMeterNotches()
    {
        GameObject meterNotchObj ;
        float ratio                 = .0f;
        Vector3 newPos              = new Vector3(.0f, .0f, .0f);

        for (int i = 1; i <= MeterNotchCount; i++)
        {
            // Notches are spaced at twice the span times their ratio: with 4 notches the offsets
            // are 0.5, 1, 1.5 and 2 times MaxPos minus MinPos, placed under the parent.
            ratio = (float)i / MeterNotchCount;
            newPos = MinPos + (MaxPos - MinPos) * 2 * ratio;
            meterNotchObj = Instantiate(MeterNotchPrefab, transform.parent);
            meterNotchObj.transform.localPosition = newPos;
        }
    }

    public void SetScale(float scale)
    {
        // Mid bubbles run whenever power is nonzero, top bubbles only while the meter is partly
        // filled.
        if (scale == 0)
        {
            if (MidBubs.isPlaying) { MidBubs.Stop(); MidBubs.Clear(); }
        }
        else
        {
            if (!MidBubs.isPlaying) { MidBubs.Play(); }
        }

        if (scale == 0 || scale == 1)
        {
            TopBubs.Stop();
        }
        else
        {
            if (!TopBubs.isPlaying) { TopBubs.Play(); }
        }

        var newScale                    = new Vector3(1, scale, 1);
        var newPos                      = MinPos + (MaxPos - MinPos) * scale;
        // Each call moves FillRate × deltaTime of the remaining gap, so the bar only approaches
        // its target while updates keep arriving; at 60 fps each call closes about 13 percent.
        var change                      = FillRate * Time.deltaTime;

        MidBubs.transform.localScale    += (newScale - MidBubs.transform.localScale) * change;

        transform.localPosition         += (newPos - transform.localPosition) * change;
        transform.localScale            += (newScale - transform.localScale) * change;

        // Full-power effects follow the eased scale rather than the target, so they switch on only
        // once the bar has nearly caught up.
        if (transform.localScale.y > 0.99f)     { FullPower(true); }
        else                                    { FullPower(false); }
    }

    //Lite themeatical lightbulb when meter is full
    public void FullPower(bool on)
    {
        if (on)
        {
            var rotObjList              = Bulb.GetComponentsInChildren<RotateSprite>();

            foreach (var rotObj in rotObjList)
            {
                rotObj.Spin();
                rotObj.GetComponent<SpriteRenderer>().color = BulbOn;
            }

            if (!BackGlow.isPlaying) { BackGlow.Play(); }
        }
        else
        {
            var rotObjList              = Bulb.GetComponentsInChildren<RotateSprite>();

            foreach (var rotObj in rotObjList)
            {
                rotObj.StopSpin();
                // The off colour is white with alpha lowered by 0.88, leaving 0.12.
                rotObj.GetComponent<SpriteRenderer>().color = BulbOff - new Color(0, 0, 0, 0.88f);
            }

            BackGlow.Stop();
        }
    }
}
