using UnityEngine;
using UnityEngine.SceneManagement;
using Brasaza;

public class IntroMenu : MonoBehaviour {
	private Timer startTime = new Timer(1f, true);
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Input is ignored until the 1 s timer runs out. After that, any key loads the Game scene.
		if (this.startTime.Update(Time.deltaTime) != 0) {
			return;
		}

		if (Input.anyKey) {
			SceneManager.LoadScene("Game");
		}
	}
}
