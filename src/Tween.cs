/*
 * Builds coroutines that move a value from a start to an end over duration seconds and then stop
 * on the end value. On every frame each one turns the elapsed Time.time into a fraction of
 * duration, caps it at 1, passes it through the easing function (linear when none is given) and
 * writes start plus difference times that fraction. Once endTime is reached it writes the value
 * for ease(1) and finishes. Nothing happens until the caller runs the returned enumerator, for
 * example with StartCoroutine, and the start time is taken at its first step, not when the method
 * is called; Time.time is scaled time, so the tweens follow Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public static class Tween {
    /// <summary>
    /// Hands each value to the property callback. Linear example: start (0,0,0), end (10,0,0),
    /// duration 2; at 0.5 seconds t is 0.25, so the callback gets (2.5,0,0).
    /// </summary>
    public static IEnumerator Create(System.Action<Vector3> property, Vector3 start, Vector3 end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var diff = end - start;
        float t;
        // A duration of 0 or less makes this false at once, so only the final end value is
        // written.
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            property(start + diff * t);
            yield return null;
        }
        // Writes ease(1) after the loop so the end value lands even when the last frame stopped
        // short of endTime; values inside the loop follow the easing and may pass beyond end if it
        // overshoots.
        t = ease(1);
        property(start + diff * t);
        yield break;
    }

    /// <summary>
    /// Colour version; all four channels, alpha included, move by the same fraction.
    /// </summary>
    public static IEnumerator Create(System.Action<Color> property, Color start, Color end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            property(start + diff * t);
            yield return null;
        }
        t = ease(1);
        property(start + diff * t);
        yield break;
    }

    /// <summary>
    /// Float version with the same timing: start 1, end 0, duration 0.5 gives 0.5 at 0.25 seconds
    /// with linear easing.
    /// </summary>
    public static IEnumerator Create(System.Action<float> property, float start, float end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            property(start + diff * t);
            yield return null;
        }
        t = ease(1);
        property(start + diff * t);
        yield break;
    }

    /// <summary>
    /// Vector2 version; each axis moves by the same eased fraction.
    /// </summary>
    public static IEnumerator Create(System.Action<Vector2> property, Vector2 start, Vector2 end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            property(start + diff * t);
            yield return null;
        }
        t = ease(1);
        property(start + diff * t);
        yield break;
    }

    /// <summary>
    /// Extension method on Transform. The start scale is read without a null check, so the
    /// transform must exist when the coroutine starts; if it is destroyed later, writes stop but
    /// the loop still runs until endTime.
    /// </summary>
    public static IEnumerator Scale(this Transform transform, Vector3 end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var start = transform.localScale;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            if (transform != null) transform.localScale = start + diff * t;
            yield return null;
        }
        t = ease(1);
        if (transform != null) transform.localScale = start + diff * t;
        yield break;
    }

    /// <summary>
    /// Moves the world position from where it is at the first step, writing every frame without a
    /// null check.
    /// </summary>
    public static IEnumerator Pos(Transform transform, Vector3 end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var start = transform.position;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            transform.position = start + diff * t;
            yield return null;
        }
        t = ease(1);
        transform.position = start + diff * t;
        yield break;
    }

    /// <summary>
    /// Fades an AudioSource from its volume at the first step to end.
    /// </summary>
    public static IEnumerator Volume(AudioSource audioSource, float end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var start = audioSource.volume;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            audioSource.volume = start + diff * t;
            yield return null;
        }
        t = ease(1);
        audioSource.volume = start + diff * t;
        yield break;
    }

    /// <summary>
    /// Moves both rect offsets together, that is the edges relative to the anchors. Linear example:
    /// offsetMin from (0,0) to (20,10) over 1 second is (10,5) at 0.5 seconds.
    /// </summary>
    public static IEnumerator PosImage(RectTransform rect, Vector2 endMin, Vector2 endMax, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var startMax = rect.offsetMax;
        var startMin = rect.offsetMin;
        var diffMin = endMin - startMin;
        var diffMax = endMax - startMax;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            rect.offsetMin = startMin + diffMin * t;
            rect.offsetMax = startMax + diffMax * t;
            yield return null;
        }
        t = ease(1);
        rect.offsetMin = startMin + diffMin * t;
        rect.offsetMax = startMax + diffMax * t;
        yield break;
    }

    /// <summary>
    /// Like Pos but in the parent's space, through localPosition.
    /// </summary>
    public static IEnumerator LocalPos(Transform transform, Vector3 end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var start = transform.localPosition;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            transform.localPosition = start + diff * t;
            yield return null;
        }
        t = ease(1);
        transform.localPosition = start + diff * t;
        yield break;
    }

    /// <summary>
    /// Extension method on SpriteRenderer; the start colour is the renderer's colour at the first
    /// step.
    /// </summary>
    public static IEnumerator Color(this SpriteRenderer sprite, Color end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var start = sprite.color;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            sprite.color = start + diff * t;
            yield return null;
        }
        t = ease(1);
        sprite.color = start + diff * t;
        yield break;
    }

    /// <summary>
    /// Sets the material's _EmissionColor. The start colour is the argument, not read from the
    /// material, so with an easing where ease(0) is 0 the first write jumps to it.
    /// </summary>
    public static IEnumerator MatEmmission(Material mat, Color start, Color end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            mat.SetColor("_EmissionColor", start + diff * t);
            yield return null;
        }
        t = ease(1);
        mat.SetColor("_EmissionColor", start + diff * t);
        yield break;
    }

    /// <summary>
    /// Like the SpriteRenderer Color tween, but it checks for null before each write, so a renderer
    /// destroyed mid-tween stops receiving values; the start colour is still read unchecked.
    /// </summary>
    public static IEnumerator SafeColor(SpriteRenderer sprite, Color end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var start = sprite.color;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            if (sprite != null) sprite.color = start + diff * t;
            yield return null;
        }
        t = ease(1);
        if (sprite != null) sprite.color = start + diff * t;
        yield break;
    }

    /// <summary>
    /// Colour tween for a UI Text component, starting from its current colour.
    /// </summary>
    public static IEnumerator Color(Text text, Color end, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var start = text.color;
        var diff = end - start;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            text.color = start + diff * t;
            yield return null;
        }
        t = ease(1);
        text.color = start + diff * t;
        yield break;
    }

    /// <summary>
    /// Turns by angle degrees about the transform's local z axis, relative to its rotation at
    /// start. Each frame resets to that rotation before rotating by angle times t, so turns do not
    /// add up: angle 90 at t 0.5 gives the start rotation turned 45 degrees. A null transform ends
    /// the coroutine before any write.
    /// </summary>
    public static IEnumerator Rotate2D(Transform transform, float angle, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        if (transform == null) yield break;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var startRot = transform.rotation;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            if (transform != null) {
                transform.rotation = startRot;
                transform.Rotate(Vector3.forward, angle * t);
            }
            yield return null;
        }
        t = ease(1);
        if (transform != null) {
            transform.rotation = startRot;
            transform.Rotate(Vector3.forward, angle * t);
        }
        yield break;
    }

    /// <summary>
    /// Turns toward a world-space target rotation with Quaternion.Lerp, which interpolates and then
    /// normalizes; after the first-step null check, no later frame checks the transform.
    /// </summary>
    public static IEnumerator Rotate(Transform transform, Quaternion target, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        if (transform == null) yield break;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var startRot = transform.rotation;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            transform.rotation = Quaternion.Lerp(startRot, target, t);
            yield return null;
        }
        t = ease(1);
        transform.rotation = Quaternion.Lerp(startRot, target, t);
        yield break;
    }

    /// <summary>
    /// Same as Rotate but on localRotation, relative to the parent.
    /// </summary>
    public static IEnumerator LocalRotate(Transform transform, Quaternion target, float duration, Easing.EaseFunc ease = null) {
        if (ease == null) ease = Easing.Linear;
        if (transform == null) yield break;
        var startTime = Time.time;
        var endTime = startTime + duration;
        var startRot = transform.localRotation;
        float t;
        while (Time.time < endTime) {
            t = (Time.time - startTime) / duration;
            if (t > 1) t = 1;
            t = ease(t);
            transform.localRotation = Quaternion.Lerp(startRot, target, t);
            yield return null;
        }
        t = ease(1);
        transform.localRotation = Quaternion.Lerp(startRot, target, t);
        yield break;
    }

}
