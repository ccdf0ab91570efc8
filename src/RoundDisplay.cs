using UnityEngine.UI;
using UnityEngine;

public class RoundDisplay : MonoBehaviour {
    Text roundText;
    ScoreManager sm;
	// Use this for initialization
	void Start () {
        sm = ScoreManager.Instance;
        roundText = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
        // The text is rebuilt every frame, so it follows the ScoreManager round without events.
        roundText.text = "Bittorio: Round " + sm.GetRound().ToString();
	}
}
