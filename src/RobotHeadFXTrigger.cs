/*
 * When the matching player enters the lose state, waits 1.2 seconds and then plays every particle
 * system in the array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RobotHeadFXTrigger : MonoBehaviour
{
    public int player;
    public ParticleSystem[] particles;

    // Use this for initialization
    void Start()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterLoseState, this.OnLose);
    }

    void OnLose(EventData evt)
    {
        // The cast throws if the event is not a PlayerEvent.
        var e = (PlayerEvent)evt;
        if (e.playerIndex == player)
            StartCoroutine(PlayParticles());
    }

    IEnumerator PlayParticles()
    {
        float delay = 1.2f;
        yield return new WaitForSeconds(delay);

        foreach (var p in particles)
            p.Play();

    }
}
