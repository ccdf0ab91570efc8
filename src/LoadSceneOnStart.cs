/*
 * Loads SceneName additively at Start, so the current scene stays loaded alongside it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneOnStart : MonoBehaviour {

    public string SceneName;

	// Use this for initialization
	void Start () {
        SceneManager.LoadScene(SceneName, LoadSceneMode.Additive);
	}
}
