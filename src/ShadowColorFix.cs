/*
 * At Start, sets the UI Shadow's color and, only when useThisOffset is on, replaces its distance
 * with Offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadowColorFix : MonoBehaviour
{
    public Color Color;
    public bool useThisOffset;
    public Vector2 Offset = new Vector2(2.5f, -4f);

	// Use this for initialization
	void Start ()
    {
        var shadow = GetComponent<Shadow>();
        shadow.effectColor = Color;
        if (useThisOffset)
            shadow.effectDistance = Offset;
    }
}
