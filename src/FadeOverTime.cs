/*
 * Fades a sprite once from opaque to transparent, starting from Awake, and then destroys its
 * GameObject unless DestroyOnDone is off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class FadeOverTime : MonoBehaviour
{
    private SpriteRenderer sprite;

    public float InitialDelay = 0.1f;
    public float FadeDelay = 0.3f;
    public bool DestroyOnDone = true;

    float alpha
    {
        get
        {
            return sprite.color.a;
        }
        set
        {
            Color color = sprite.color;
            color.a = value;
            sprite.color = color;
        }
    }
    // Use this for initialization
    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        StartCoroutine(Fader());
    }

    IEnumerator Fader()
    {
        // The first wait uses unscaled real time, but the fade below follows scaled
        // Time.deltaTime, so a timeScale of 0 stalls only the fade.
        if (InitialDelay > 0)
            yield return new WaitForSecondsRealtime(InitialDelay);

        // The timer counts down by the frame time once per frame. Example: FadeDelay 0.3 at 50
        // frames a second takes 15 frames.
        float timer = FadeDelay;
        alpha = 1f;
        // With FadeDelay 0 or less the loop is skipped and the sprite goes straight to alpha 0.
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // factor falls from just under 1 toward 0 and goes below 0 on the last frame, where
            // Mathf.Lerp clamps it to alpha 0.
            float factor = timer / FadeDelay;
            alpha = Mathf.Lerp(0f, 1f, factor);
            yield return new WaitForEndOfFrame();
        }
        alpha = 0f;
        if (DestroyOnDone)
            Destroy(gameObject);
        yield return null;
    }
}
