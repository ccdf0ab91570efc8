/*
 * Makes a UI Text blink forever: Start saves its color, hides it with alpha 0 and starts one
 * coroutine that keeps fading it in and back out.
 */
using System.Collections;

// Tween to create blinking effect

using UnityEngine;
using UnityEngine.UI;

public class BlinkingText : MonoBehaviour
{
    private Color StartColor;
    private Color EndColor;
    public float Rate = 0.7f;

    private Text Text;
    
    void Start()
    {
        Text = GetComponent<Text>();
        StartColor = Text.color;
        EndColor = StartColor;
        EndColor.a = 0;
        Text.color = EndColor;
        StartCoroutine(BlinkAnim());
    }

    IEnumerator BlinkAnim()
    {
        while (true)
        {
            // Each yielded StartCoroutine waits for its tween to end, so with Rate 0.7 one cycle
            // lasts 0.14 + 0.7 + 0.28 + 0.35 = 1.47 seconds.
            yield return new WaitForSeconds(Rate*(2f/10f));
            yield return StartCoroutine(Tween.Color(Text, StartColor, Rate, Easing.QuadOut));
            yield return new WaitForSeconds(Rate*(4f/10f));
            yield return StartCoroutine(Tween.Color(Text, EndColor, Rate * (5f / 10f)));
        }   
    }
}
