/*
 * Shows one indicator light whose sprite comes from TextureManager.NodeStates, index 1 for half
 * and 2 for full, and whose color is either set directly or pulsed by AlertAnim.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brasaza;

public class LightNode : MonoBehaviour 
{
    private SpriteRenderer Sprite;

	void Awake () 
	{
        Sprite = GetComponent<SpriteRenderer>();
	}

	public void SetColor(Color color)
	{
		Sprite.color = color;
	}

	public void Off()
	{
		Sprite.enabled = false;
	}

	public void Half()
	{
		Sprite.sprite = TextureManager.Instance.NodeStates[1];
		Sprite.enabled = true;
	}

	public void Full()
	{
		Sprite.sprite = TextureManager.Instance.NodeStates[2];
		Sprite.enabled = true;
	}

	public IEnumerator AlertAnim()
	{
		float dur = 0.35f;
		Color start = Color.black;
		Color end = Color.white;
		Timer time = new Timer(dur, true);
		// Never finishes on its own: each cycle fades white to black over 0.35 s and back,
		// restarting the timer before each half, so it runs until its coroutine is stopped.
		while(true)
		{
			while(time.Update(Time.deltaTime) > 0.0f)
			{
				float t = time.TimeLeft() / dur;
				Sprite.color = start + (end - start) * t;

				yield return null;
			}
			time.Start();
			while(time.Update(Time.deltaTime) > 0.0f)
			{
				float t = time.TimeLeft() / dur;
				t = 1.0f - t;
				Sprite.color = start + (end - start) * t;

				yield return null;
			}
			time.Start();
			yield return null;
		}
	}
}
