/*
 * Plays its particle system on start, then plays or stops it on SetTrail events dispatched to its
 * grandparent object.
 */
using UnityEngine;

public class TrailEffect : MonoBehaviour {
	ParticleSystem Particles;

	void Awake() {
		Particles = GetComponent<ParticleSystem>();
	}

    void Start()
    {
        EventSystem.Connect(transform.parent.parent.gameObject, GameEvents.Cursor.SetTrail, OnSetTrail);
        Particles.Play();
    }

	void OnSetTrail(EventData evt) {
		EventData<bool> ev = (EventData<bool>)evt;

		if(ev.Value) Particles.Play();
		else Particles.Stop();
	}
}
