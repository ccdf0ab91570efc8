using UnityEngine;
/// <summary>
/// Sometimes you can't completely fade over a short amount of time, this allows for continuation.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioSourceAddon : MonoBehaviour {
    public float TargetVolume = 1.0f;
    public float Overtime = 10.0f;

    private float elapsedTime = 0.0f;
    public float startVolume;
    [HideInInspector] public bool active;
    [HideInInspector] public AudioLowPassFilter lp;
    [HideInInspector] public AudioHighPassFilter hp;


	// Use this for initialization
	void Start () {
        lp = this.gameObject.GetComponent<AudioLowPassFilter>();
        hp = this.gameObject.GetComponent<AudioHighPassFilter>();
	}
	
	// Update is called once per frame
	void Update () {
        // While inactive, startVolume follows the live volume, so a Fade always ramps from
        // whatever volume was current when it began.
        if (active)
        {
            bool finished = false;
            elapsedTime += Time.deltaTime;

            // Clamping elapsedTime to Overtime makes the last frame land exactly on TargetVolume
            // instead of overshooting.
            if (elapsedTime > Overtime)
            {
                finished = true;
                elapsedTime = Overtime;
                active = false;
            }

            AudioSource source = this.GetComponent<AudioSource>();
            // Linear ramp, for example start 0.2, target 1.0, Overtime 4 s, 2 s elapsed gives 0.2
            // + 0.8 * 0.5 = 0.6. An Overtime of zero sets the target at once.
            source.volume = startVolume + (TargetVolume - startVolume) * (Overtime > 0f ? elapsedTime / Overtime : 1f);
            // The reset happens after the volume write so the final frame still uses the full
            // elapsed time.
            if (finished)
                elapsedTime = 0.0f;
        }
        else
        {
            startVolume = this.GetComponent<AudioSource>().volume;
            elapsedTime = 0.0f;
        }
        
	}

    /// <summary>
    /// aesthetic; call to trigger something to fade out or in or wherever above or below the current volume.
    /// </summary>
    /// <param name="volume">Volume, expects max of 1. Shouldn't be less than 0</param>
    /// <param name="time">Seconds</param>
    public void Fade(float volume, float time)
    {
        TargetVolume = volume;
        Overtime = time;
        active = true;
        elapsedTime = 0.0f;
        startVolume = this.GetComponent<AudioSource>().volume;
    }
}
