using UnityEngine;


public class Space : MonoBehaviour 
{
	//Level we're in
	public static LevelInfo CurrentLevel; //name of the level we're in
	public LevelInfo LevelInformation;

	void Awake()
	{
		GameObject check = GameObject.FindGameObjectWithTag ("Space");
		// Only spawn the core prefab when nothing tagged Space exists yet.
		if (check == null) 
		{
			DontDestroyOnLoad(Instantiate(Resources.Load<GameObject>( "Prefabs/Core/Space" )));
		}
		CurrentLevel = LevelInformation;
	}

	void Update()
	{
		
	}
}
