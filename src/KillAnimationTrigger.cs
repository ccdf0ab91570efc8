/*
 * Sets the Animator's Kill trigger on every Animation.Kill event of the game session.
 */
using UnityEngine;

public class KillAnimationTrigger : MonoBehaviour
{
    Animator animator;

	// Use this for initialization
	void Start ()
    {
        animator = GetComponent<Animator>();
        EventSystem.Connect(Game.GameSession, GameEvents.Animation.Kill, OnKill);
    }

    void OnKill(EventData evt)
    {
        animator.SetTrigger("Kill");
    }
}
