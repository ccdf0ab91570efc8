/*
 * A MonoBehaviour whose Awake has no body, so it changes nothing on its object.
 */
using UnityEngine;

public class DisableInWebGL : MonoBehaviour {

    void Awake()
    {
    }
}
