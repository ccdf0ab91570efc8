/*
 * Keeps an integer slider value clamped to SliderMin..SliderMax and changes it on set, increase
 * and decrease events. It places an indicator between the StartPos and EndPos markers and
 * broadcasts SliderProcessedValue with the value after every change, so that sibling components
 * can apply it. Components that write Current in Awake seed it before Start places the indicator.
 * The first Update sends one broadcast, so listeners connected in Start get the starting value.
 */
using UnityEngine;

[RequireComponent(typeof(MenuSelectable))]
public class MenuSlider : MonoBehaviour
{
    public int SliderMax = 10;
    public int SliderMin = 0;
    public int Current = 5;
    public GameObject SliderIndicator;
    public GameObject StartPos;
    public GameObject EndPos;

    public SoundManager.MenuSounds SoundOnChange = SoundManager.MenuSounds.SLIDER_CHANGE_CLIP;

    bool init = true;

    void Start()
    {
        EventSystem.Connect(gameObject, MenuEvents.SliderSetValue, OnSliderSetValue);
        EventSystem.Connect(gameObject, MenuEvents.SliderIncrease, OnSliderIncrease);
        EventSystem.Connect(gameObject, MenuEvents.SliderDecrease, OnSliderDecrease);
        UpdatePos();
        init = true;
    }

    void OnSliderSetValue(EventData e)
    {
        EventData<int> eSlider = e as EventData<int>;
        // A set event plays no sound, unlike increase and decrease.
        ChangeCurrentTo(eSlider.Value);
        UpdateDispatch();
    }

    void OnSliderIncrease(EventData e)
    {
        if (ChangeCurrentTo(Current + 1))
        {
            SoundManager.Instance.PlayMenuSoundClip(SoundOnChange);
        }
        UpdateDispatch();
    }

    void OnSliderDecrease(EventData e)
    {
        if (ChangeCurrentTo(Current - 1))
        {
            SoundManager.Instance.PlayMenuSoundClip(SoundOnChange);
        }
        UpdateDispatch();
    }

    /// <summary>
    /// Clamps the target, then reports whether it changed. With Max 10 and Current 10, an increase
    /// asks for 11, which clamps to 10 and returns false, so no sound plays but the event is still
    /// dispatched.
    /// </summary>
    bool ChangeCurrentTo(int target)
    {
        if (target < SliderMin)
            target = SliderMin;
        else if (target > SliderMax)
            target = SliderMax;

        bool result = (Current != target);
        Current = target;
        return result;
    }

    void UpdateDispatch()
    {
        UpdatePos();
        EventSystem.DispatchEvent(gameObject, MenuEvents.SliderProcessedValue, new EventData<int>(Current));
    }

    void Update()
    {
        if (init)
        {
            UpdateDispatch();
            init = false;
        }
    }

    public void UpdatePos()
    {
        if (StartPos == null || EndPos == null || SliderIndicator == null)
            return;

        // Special case: If they are the same, exit early
        if (SliderMin == SliderMax)
        {
            SliderIndicator.transform.localPosition = StartPos.transform.localPosition;
            return;
        }

        // The branch above avoids dividing by zero. With Min 0, Max 10 and Current 5, t is 5/10 =
        // 0.5, halfway between the markers; Vector3.Lerp clamps t if Current lies outside the
        // range.
        float totalValues = SliderMax - SliderMin;
        float currentValue = Current - SliderMin;
        float lerp = currentValue / totalValues;
        
        SliderIndicator.transform.localPosition = Vector3.Lerp(
            StartPos.transform.localPosition,
            EndPos.transform.localPosition,
            lerp
        );
    }
}
