using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>A text view of what the screen would show.</summary>
public static class View
{
    public static string Text()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("== frame " + Time.frameCount + ", active scene " + SceneManager.GetActiveScene().name);
        foreach (MenuStackSystem stack in Object.FindObjectsOfType<MenuStackSystem>())
        {
            MenuContainer top = stack.Peek();
            string selected = top == null || top.MenuItems.Count == 0 ? "" : " > " + top.GetSelected().Label;
            s.AppendLine("menu " + stack.StackName + ": " + (top == null ? "(empty)" : top.MenuName + selected));
        }
        foreach (UnityEngine.UI.Text text in Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.enabled))
            s.AppendLine("text " + text.name + ": " + text.text);
        return s.ToString();
    }
}
