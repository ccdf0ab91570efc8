using UnityEngine;

/// <summary>
/// Turns horizontal menu input into slider steps, so left and right follow the on-screen direction
/// of the slider.
/// </summary>
[RequireComponent(typeof(MenuSlider))]
public class ButtonDispatchSliderValues : MonoBehaviour
{
    MenuSelectable selectable;
    MenuContainer mc;
    MenuSlider slider;

    void Start()
    {
        slider = gameObject.GetComponent<MenuSlider>();
        selectable = gameObject.GetComponent<MenuSelectable>();
        mc = selectable.MenuContainer.GetComponent<MenuContainer>();
    }

    /// <summary>
    /// If StartPos lies to the right of EndPos the slider is drawn mirrored, so left has to
    /// increase the value instead.
    /// </summary>
    void DispatchLeft()
    {
        Vector3 p = slider.StartPos.transform.localPosition;
        if (p.x <= slider.EndPos.transform.localPosition.x)
            EventSystem.DispatchEvent(gameObject, MenuEvents.SliderDecrease, null);
        else
            EventSystem.DispatchEvent(gameObject, MenuEvents.SliderIncrease, null);
    }

    void DispatchRight()
    {
        Vector3 p = slider.StartPos.transform.localPosition;
        if (p.x <= slider.EndPos.transform.localPosition.x)
            EventSystem.DispatchEvent(gameObject, MenuEvents.SliderIncrease, null);
        else
            EventSystem.DispatchEvent(gameObject, MenuEvents.SliderDecrease, null);
    }

    /// <summary>
    /// Edge detection: a held axis sends one step, and the axis must return to zero before that
    /// direction fires again.
    /// </summary>
    bool lastLeft_ = false;
    bool lastRight_ = false;
    void HandleInput()
    {
        if (Input.GetAxis("Menu_Horizontal") < 0)
        {
            if (!lastLeft_) DispatchLeft();
            lastLeft_ = true;
        }
        else if (Input.GetAxis("Menu_Horizontal") > 0)
        {
            if (!lastRight_) DispatchRight();
            lastRight_ = true;
        }
        else
        {
            lastLeft_ = false;
            lastRight_ = false;
        }
    }

    /// <summary>
    /// Input is read only while this item is the selected one in its container and that container is
    /// the top menu of a stack, so sliders that are not selected or not shown ignore the axis.
    /// </summary>
    void Update()
    {
        if (mc.GetSelected() == selectable && System.Array.Exists(FindObjectsOfType<MenuStackSystem>(), s => s.Peek() == mc))
            HandleInput();
    }
}
