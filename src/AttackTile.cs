/*
 * Pulses DestroyImage in a repeating throb: each cycle it grows by AdjMultiplier while tinting
 * toward ColorChange, then eases back to the scale and colour it had when the loop began. Start
 * launches the one coroutine, which runs for the object's lifetime. Cycles are timed against the
 * global clock, so every tile started at any moment throbs in step. IsActive gates only the
 * outward phase; Halt gates both phases.
 */
using UnityEngine;
using System.Collections;
using WorldGrids;
using System.Collections.Generic;

public class AttackTile : MonoBehaviour
{
    public ParticleSystem Particles;
    public SpriteRenderer AttackImage;
    public SpriteRenderer DestroyImage;

    /// <summary>
    /// Added to the captured start scale at the peak of a pulse, so the image grows by 0.6 on x and
    /// y and by 1 on z.
    /// </summary>
    private Vector3 AdjMultiplier = new Vector3(0.6f, 0.6f, 1f);
    private Color ColorChange = Color.white;

    private bool IsActive = true;
    public Integer2 Index = default(Integer2);

    private bool Halt = false;

    // Use this for initialization
    void Start () {
        StartCoroutine(ThrobAnim());
    }

    IEnumerator ThrobAnim()
    {

        #region Timvar

        // Seconds per phase: loopDur becomes 0.25 + 0 + 0.35 + 0 = 0.6, and Freq multiplies every
        // tween duration.
        float outRate = 0.25f;
        float outWait = 0;
        float inRate = 0.35f;
        float inWait = 0;
        float Freq = 1;

        #endregion

        float loopDur = outRate + outWait + inRate + inWait;
        float currMod = 0;
        float prevMod = 0;

        // First wait
        yield return new WaitForSeconds(0.1f);

        // Read after the first wait, so each pulse returns to whatever scale and colour the image
        // had 0.1 s in.
        Vector3 startScale = DestroyImage.transform.localScale;
        Color startColor = DestroyImage.color;

        while (true)
        {
            currMod = Time.time % loopDur;

            // Time.time % 0.6 drops back near zero once per cycle, making currMod smaller than the
            // last sample; that wrap starts exactly one pulse per cycle.
            if (currMod < prevMod)
            {
                prevMod = currMod;

                // Start tweenes
                if (IsActive && !Halt)
                {
                    // Outside
                    Vector3 endScale = startScale + AdjMultiplier;
                    StartCoroutine(Tween.Color(DestroyImage, ColorChange, outRate * Freq, Easing.QuadIn));
                    // Waiting on the scale tween holds the coroutine for the 0.25 s outward phase
                    // before the return tweens start.
                    yield return StartCoroutine(Tween.Scale(DestroyImage.transform, endScale, outRate * Freq, Easing.QuadIn));
                }

                if (!Halt)
                {
                    // Inside
                    yield return new WaitForSeconds(inWait * Freq);
                    StartCoroutine(Tween.Color(DestroyImage, startColor, inRate * Freq, Easing.QuadIn));
                    StartCoroutine(Tween.Scale(DestroyImage.transform, startScale, inRate * Freq, Easing.Linear));
                }

            }

            else
            {
                yield return null;
                prevMod = currMod;
            }
        }
    }
}
