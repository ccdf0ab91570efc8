/*
 * Exposes HardReset, which clears the match score through ScoreManager.
 */
using UnityEngine;

public class ScoreUser : MonoBehaviour {

    void Start() {
    }

    void Update() {
    }

    public void HardReset() {
        ScoreManager.Instance.ResetScore();
    }
}
