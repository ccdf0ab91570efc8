/*
 * Pulses a GameObject's scale and sprite color, started either by calling Play directly or by
 * dispatching a session-wide PlayThrob event that names the target object. Each play runs a loop
 * coroutine that fires single pulses until the instance's StopFlag is set. A pulse adds a
 * per-frame share of the scale and color change, then subtracts whatever is left so the object
 * returns to where the pulse began. Callers keep the ThrobInstance and change its flags to pause
 * or stop the loop.
 */
using UnityEngine;
using System.Collections;

public class Throbber : MonoBehaviour
{
    public static class ThrobEvents
    {
        public static readonly string PlayThrob = "PlayThrob";
    }

    public class ThrobEventData
    {
        public string TargetName;
        public ThrobInstance Throb;

        public ThrobEventData(string targetName, ThrobInstance throb = null)
        {
            TargetName = targetName;
            Throb = throb;
        }
    }

    /// <summary>
    /// Captured in Awake; a pulse's color change is measured from this color toward ColorChange.
    /// </summary>
    Color defaultColor;
    private SpriteRenderer sprite;

    private void Awake()
    {
        // Every Throbber subscribes to the same event, and VerifyEvent filters out events meant
        // for other objects.
        EventSystem.Connect(Game.GameSession, ThrobEvents.PlayThrob, OnPlayEvent);
        sprite = GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            defaultColor = sprite.color;
        }
    }

    public class ThrobInstance
    {
        public bool Pause;
        public bool Sync;
        public float Freq;
        public float Rate;
        public Vector3 ScaleIncrease;
        public Color ColorChange;
        public bool StopFlag;
        public float SyncOffset;
        public bool NewPulseStarted;

        public bool CanvasBlink;
        public Canvas CanvasInstance;

        //Colors are bit counter intuitive. If white is 1, blue is actually the value 0, so to except the color to be bluer, set it to 2. 
        //If you want to lower the red element by half, set it to 0.5
        public ThrobInstance(float freq = 1f, float rate = 1f, Vector3 scaleIncrease = new Vector3(), Color colorChange = new Color(), bool playOnce = false, bool sync = false, float syncOffset = 0)
        {
            Pause = false;
            Sync = sync;
            Freq = freq;
            Rate = rate;
            ScaleIncrease = scaleIncrease;
            // With playOnce, StopFlag is already true, so ThrobSeq's do-while makes a single pass.
            StopFlag = playOnce;
            SyncOffset = syncOffset;
            ColorChange = colorChange;
        }
    }

    public static ThrobInstance DispatchPlay(string targetName, ThrobInstance throb)
    {
        var data = new ThrobEventData(targetName, throb);
        var eventData = new EventData<ThrobEventData>(data);
        EventSystem.DispatchEvent(Game.GameSession, ThrobEvents.PlayThrob, eventData);
        // The caller gets the same instance back, to pass later to Stop or Pause.
        return throb;
    }

    private void OnPlayEvent(EventData evt)
    {
        var data = VerifyEvent(evt);
        if (data == null)
        {
            return;
        }
        Play(data.Throb);
    }

    private ThrobEventData VerifyEvent(EventData evt)
    {
        var data = (evt as EventData<ThrobEventData>).Value;
        // The match is against this GameObject's name.
        if (data.TargetName != name)
        {
            return null;
        }
        return data;
    }

    public void Play(ThrobInstance instance)
    {
        StartCoroutine(ThrobSeq(instance));
    }

    public static void Stop(ThrobInstance instance)
    {
        // The loop only checks this flag after the current pulse and its wait finish.
        instance.StopFlag = true;
    }

    public static void Pause(ThrobInstance instance)
    {
        instance.Pause = true;
    }

    private IEnumerator ThrobSeq(ThrobInstance instance)
    {
        var currMod = 0f;


        float prevMod = 0;
        do
        {
            // When time plus offset crosses a multiple of Freq, currMod wraps below prevMod and
            // starts a pulse. For example, with Freq 2, prevMod 1.98 and currMod 0.01 trigger a
            // pulse.
            currMod = (Time.time + instance.SyncOffset) % instance.Freq;
            if (!instance.Sync || currMod < prevMod)
            {
                yield return StartCoroutine(SingleThrob(instance));
            }
            else
            {
                yield return null;
            }
            prevMod = currMod;
        } while (!instance.StopFlag);


    }

    private IEnumerator SingleThrob(ThrobInstance instance)
    {

        if (instance.Pause)
        {
            if (!instance.Sync)
            {
                yield return new WaitForSeconds(instance.Freq);
            }
            yield break;
        }

        var duration = instance.Rate;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var t = 0f;
        var tDiff = 0f;
        Color colorDiff = Color.clear;
        if (sprite) {
            // This is the full change needed to reach ColorChange at t = 1. For example, white
            // minus (1, 0.5, 0.5, 1) gives a diff of (0, -0.5, -0.5, 0).
            colorDiff = instance.ColorChange - defaultColor;
        }
        // This stays true only until the first frame yield below.
        instance.NewPulseStarted = true;
        if(instance.CanvasInstance != null && instance.CanvasBlink) {
            instance.CanvasInstance.enabled = true;
        }
        while (Time.time < endTime)
        {
            tDiff = t;
            t = (Time.time - startTime) / duration;
            t = Mathf.Clamp01(t);
            // The loop adds only the change in t each
            // frame, so the total applied equals the last t.
            t = Easing.LinearReturn(t);
            tDiff = t - tDiff;

            // Only the change in t since the last frame is applied, so the total offset always
            // equals the current t.
            transform.localScale += instance.ScaleIncrease * tDiff;
            if (sprite) {
                sprite.color += colorDiff * tDiff;
            }
            yield return null;
            instance.NewPulseStarted = false;
        }
        if (instance.CanvasInstance != null && instance.CanvasBlink) {
            instance.CanvasInstance.enabled = false;
        }
        // Subtracting the last t removes the net offset, even if the eased curve ended away from
        // zero.
        transform.localScale += instance.ScaleIncrease * (-t);
        if (sprite) {
            sprite.color += colorDiff * (-t);
        }
        if (!instance.Sync)
        {
            // This waits out the rest of the period, so a new pulse starts every Freq seconds. For
            // example, with Freq 1 and Rate 0.25 it waits 0.75.
            yield return new WaitForSeconds(instance.Freq - instance.Rate);
        }
        yield break;
    }
}
