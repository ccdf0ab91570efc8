using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds no behaviour: Start and Update are both empty.
/// </summary>
public class ButtonEnableDisable : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
