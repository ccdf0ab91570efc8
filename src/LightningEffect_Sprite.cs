/*
 * Flashes a SpriteRenderer like lightning by toggling enabled in short random bursts. Awake hides
 * it and, if Loop is set, starts the loop through LoopOn; LoopOff only clears the flag, while
 * LoopOn sets it and starts another loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningEffect_Sprite : MonoBehaviour
{
    SpriteRenderer sprite;
    public bool Loop = true;
    CORandom rand;

    public bool PlaySound;

    float Freq = 1.0f;

    // Use this for initialization
    void Awake()
    {
        rand = CORandom.NewEngine();
        UNUSED.VAR(rand);
        sprite = GetComponent<SpriteRenderer>();
        sprite.enabled = false;
        if (Loop) LoopOn();
    }

    public void FlickerOnce()
    {
        StartCoroutine(FlickerOnceAnim());
    }

    /// <summary>
    /// A call made before Awake has cached the renderer is ignored.
    /// </summary>
    public void SetColor(Color color)
    {
        if (sprite != null)
        {
            sprite.color = color;
        }
    }

    IEnumerator FlickerOnceAnim()
    {
        // Gives 1 or 2 opening flickers, since the integer maximum is excluded.
        int startFlickerCount = Random.Range(1, 3);
        float stayDur = Random.Range(0.1f, 0.3f);
        float flickerDur = 0;

        sprite.enabled = true;

        for (int i = 0; i < startFlickerCount; i++)
        {
            sprite.enabled = true;
            flickerDur = Random.Range(0.05f, 0.15f);
            yield return new WaitForSeconds(flickerDur);
            sprite.enabled = false;
            flickerDur = Random.Range(0.05f, 0.15f);
            yield return new WaitForSeconds(flickerDur);
        }

        sprite.enabled = true;
        yield return new WaitForSeconds(stayDur);
        sprite.enabled = false;
        flickerDur = Random.Range(0.1f, 0.2f);
        yield return new WaitForSeconds(flickerDur);
        sprite.enabled = true;
        flickerDur = Random.Range(0.05f, 0.15f);
        yield return new WaitForSeconds(flickerDur);

        sprite.enabled = false;
    }

    /// <summary>
    /// Each call starts a new FlickerAnim, so calling it while one still runs leaves two loops
    /// flickering the same sprite.
    /// </summary>
    public void LoopOn()
    {
        Loop = true;
        StartCoroutine(FlickerAnim());
    }

    public void LoopOff()
    {
        Loop = false;
    }

    IEnumerator FlickerAnim()
    {
        float initDur = 0.2f;
        yield return new WaitForSeconds(initDur);

        // Loop is checked only after the wait, so after LoopOff the current burst and wait still
        // finish.
        while (Loop)
        {
            yield return StartCoroutine(FlickerOnceAnim());
            // Freq stays 1 here, giving 3 to 9 seconds between bursts.
            initDur = Random.Range(3f, 9f) * Freq;
            yield return new WaitForSeconds(initDur);
        }
    }


}
