/*
 * Flashes a UI Image like lightning by toggling enabled: a burst of quick flickers, a longer hold,
 * one more blink, then off. With Loop set, Start repeats bursts forever; FlickerOnce plays one
 * burst and can overlap the loop, since both toggle the same Image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LightningEffect_Image : MonoBehaviour
{
    Image sprite;
    public bool Loop = true;
    CORandom rand;

    // Use this for initialization
    void Start()
    {
        rand = CORandom.NewEngine();
        UNUSED.VAR(rand);
        sprite = GetComponent<Image>();
        sprite.enabled = false;
        if (Loop) StartCoroutine(FlickerAnim());
    }

    public void FlickerOnce()
    {
        StartCoroutine(FlickerOnceAnim());
    }

    IEnumerator FlickerOnceAnim()
    {
        // Integer Random.Range excludes its maximum, giving 2 to 5 flickers, while the float
        // ranges include both ends, so a burst lasts about 0.95 to 2.85 seconds.
        int startFlickerCount = Random.Range(2, 6);
        float stayDur = Random.Range(0.6f, 1f);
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

    IEnumerator FlickerAnim()
    {
        float initDur = 1f;
        while (true)
        {
            yield return new WaitForSeconds(initDur);
            yield return StartCoroutine(FlickerOnceAnim());
            // Only the first burst waits 1 second; each later one waits 2 to 6 seconds.
            initDur = Random.Range(2f, 6f);
        }
    }
}
