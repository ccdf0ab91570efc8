using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// "How to Play": a page of four buttons (clicked: Interface, Controls, Goals, Keyboard), each
    /// showing its image (blank) and hiding the others. Back (its entry, or the Back button) closes it.
    /// </summary>
    static partial void AddHowToPlayMenu(MenuStackSystem stack, MenuContainer main)
    {
        Item(main, "How to Play", "How to Play", 3);
        MenuContainer page = Menu("How to Play");
        Item(page, "Back", "back", 0);
        Add<HowToPlayButtons>(page.gameObject, b =>
        {
            b.InterfaceImage = Page(b, "Interface");
            b.ControlsImage = Page(b, "Controls");
            b.GoalsImage = Page(b, "Goals");
            b.KeyboardImage = Page(b, "Keyboard");
        });
    }

    /// <summary>A button of the page that calls its method ("InterfaceButton", ...); returns its image, hidden.</summary>
    static Image Page(HowToPlayButtons buttons, string name)
    {
        GameObject button = Obj(name, buttons.gameObject);
        Add<Button>(button).onClick.AddPersistentListener(buttons, name + "Button");
        return Add<Image>(Obj(name + " Image", button), i => { i.sprite = new Sprite { name = name }; i.enabled = false; });
    }
}
