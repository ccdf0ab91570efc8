using UnityEngine;


public class Space : MonoBehaviour 
{
	//Level we're in
	public static LevelInfo CurrentLevel; //name of the level we're in
	public LevelInfo LevelInformation;

	void Awake()
	{
		GameObject existingSpace = GameObject.FindGameObjectWithTag ("Space");
		// Only spawn the core prefab when nothing tagged Space exists yet.
		if (existingSpace == null) 
		{
			DontDestroyOnLoad(Instantiate(Resources.Load<GameObject>( "Prefabs/Core/Space" )));
		}
		CurrentLevel = LevelInformation;
	}

	void Update()
	{
		
	}
}
