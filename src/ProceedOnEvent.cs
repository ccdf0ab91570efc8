using UnityEngine;

public class ProceedOnEvent : MonoBehaviour 
{
	public string EventName;
	public string TargetScene;

	// Use this for initialization
	void Start () 
	{
		EventSystem.Connect(gameObject, EventName, ProceedToScene);		
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

	void ProceedToScene(EventData e)
	{
		// The int seed is cast to ulong, so a negative value becomes a large positive one, the
		// same on both peers.
		GameState.Instance.SetSeed((ulong)NetBroker.Instance.SessionStartSeed);
		SingletonBehavior<GameMenuPausing>.Instance.LoadScene(TargetScene);
	}
}
