/*
 * Pairs a named clip with a volume and a mixer group and drives an AudioSource handed over through
 * SetAudioSource, which must come first; only Stop checks for a missing source.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

[System.Serializable]
public class LayerClip
{
	public string name;
	public AudioClip clip;

	private AudioSource aso;

	public AudioMixerGroup mixerGroup;
	public float pVolume = 1;

	public float volume
	{
		get { return pVolume; }
		set 
		{ 
			pVolume = value;
			aso.volume = value;
		}
	}

	public void Play( bool loop = false)
	{
		aso.volume = pVolume;
		aso.Play();
		aso.loop = loop;
	}

	private Coroutine delayedPlay;
	public void PlayDelayed( float delay, bool loop = false)
	{
		// LayerClip is no MonoBehaviour, so the delayed play runs on the SoundManager instance;
		// only the latest handle is kept for StopPlayDelayed.
		delayedPlay = SoundManager.Instance.StartCoroutine( RunPlayDelayed( delay, loop ) );
	}
	
	public void StopPlayDelayed()
	{
		SoundManager.Instance.StopCoroutine( delayedPlay );
	}

	IEnumerator RunPlayDelayed( float delay, bool loop )
	{
		yield return new WaitForSeconds( delay );
		Play( loop);
	}

	public void Stop()
	{
		if ( aso != null )
			aso.Stop();
	}

	public void Restart()
	{
		aso.Stop();
		aso.Play();
	}

	public void PlayOnce( AudioClip clip)
	{
		aso.PlayOneShot(clip);
	}

	public void PlayLoop( AudioClip clip )
	{
		aso.Stop();
		// The source's clip is replaced, so a later Play repeats this clip rather than clip.
		aso.clip = clip;
		aso.loop = true;
		aso.Play();
	}

	public void SetAudioSource(AudioSource aso)
	{
		this.aso = aso;
		this.aso.clip = this.clip;
		this.aso.volume = pVolume;
	}

	public void SetVolume( float volume )
	{
		pVolume = volume;
		aso.volume = volume;
	}
}
