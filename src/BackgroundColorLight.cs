/*
 * Each frame, tints the attached Light with the BackgroundManager singleton's current top or
 * bottom color (chosen by useTopColor), or resets it to white while active is false.
 */
using UnityEngine;

public class BackgroundColorLight : MonoBehaviour {
    public bool useTopColor;
    Light m_Light;
    public bool active = true;
    
	void Start(){
        // Cached once here; Update uses it every frame, so the object needs a Light component.
        m_Light = GetComponent<Light>();
	}
	
	void Update () {
        if (!active)
        {
            m_Light.color = Color.white;
            return;
        }

        if (useTopColor)
        {
            m_Light.color = TopColor();
        }
        else
        {
            m_Light.color = BottomColor();
        }
    }

    Color TopColor(){
        return BackgroundManager.Instance.newTop;
    }

    Color BottomColor(){
        return BackgroundManager.Instance.newBot;
    }
}
