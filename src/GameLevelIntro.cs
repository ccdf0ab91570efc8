/*
 * Runs the round opening: it resets the round score, starts autoplay if asked, and turns on the
 * tutorial when in a tutorial mode. Full tutorial skips the countdown and sends GameStart after 3
 * seconds. Otherwise a coroutine moves the camera to the game view, plays the power and health
 * meter intros, then starts StepTimer. From then on Update shows one TextSteps entry per tick.
 * Reaching StartStep starts the music and dispatches GameStart. A lose event stops the text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Brasaza;

// Starts after the scene's other parts, so the tutorial it turns on finds the AI already started.
[DefaultExecutionOrder(100)]
public class GameLevelIntro : MonoBehaviour {

	public string[] TextSteps;
	public float FirstStepDuration = 0.8f;
	public float StepDur = 0.7f;
	public float LateStepDur = 0.4f;
	public int StartStep = 4;
	public Text CountText;

	/// <summary>
	/// Cleared by OnLose; after that NextStep only blanks the text.
	/// </summary>
	private bool active = true;
	private Timer StepTimer;
	private int StepIndex;

	// Use this for initialization
	void Start () {

		EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterLoseState, this.OnLose);
		this.CountText.text = string.Empty;

		ScoreManager.Instance.NewRound();

		SoundManager.Instance.ExitMenu();

		if (GameModeManager.Instance.IsAutoplayOn()) {
			EventSystem.DispatchEvent(Game.GameSession, GameEvents.AI.SetAutoplay, new EventData<bool>(true));
		}

		if (GameModeManager.Instance.InTutorialPractice() == true) {
			EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.TutorialOn, new EventData());

		} else if (GameModeManager.Instance.InTutorial() == true) {
			EventSystem.DispatchEvent(Game.GameSession, GameEvents.Tutorial.TutorialOn, new EventData());
			StartCoroutine(this.DelayStartGame(3.0f));
			this.CountText.text = string.Empty;
			return;
		}

		StartCoroutine(this.StartIntro());
	}

	void OnLose(EventData evt) {
		this.active = false;
		this.CountText.text = string.Empty;
	}

	IEnumerator StartIntro() {
		// The camera state is read before the Game trigger below, so a start from the menu gets
		// the longer 5.1 s wait.
		bool inMenu = CinematicCamera.state == CinematicCamera.State.Menu;
		yield return null;
		{
			CameraTriggerData camTriggerData = new CameraTriggerData(CinematicCamera.State.Game, false);
			EventSystem.DispatchEvent(Game.GameSession, GameEvents.Camera.Trigger, camTriggerData);
			if (inMenu) {
				yield return new WaitForSeconds(5.1f); //with delay
			} else {
				yield return new WaitForSeconds(3.0f); //gameplay only
			}
		}


		EventSystem.DispatchEvent(Game.GameSession, GameEvents.Animation.PowerMeterIntro, null);
		SoundManager.Instance.PlayOnce(SoundManager.Instance.PowerIntroClip, "SFX");
		yield return new WaitForSeconds(0.5f);

		EventSystem.DispatchEvent(Game.GameSession, GameEvents.Animation.HealthMeterIntro, null);
		yield return new WaitForSeconds(2.4f);

		// The first step shows TextSteps[0] at once; later steps follow from Update.
		this.StepTimer = new Timer(this.FirstStepDuration, true);
		this.NextStep();
	}

	void Update() {
		if (this.StepTimer == null) {
			return;
		}
		if (this.StepIndex >= this.TextSteps.Length) {
			return;
		}
		// Steps up to StartStep use StepDur and later ones LateStepDur. With StartStep 4 and 7
		// entries, indices 0–3 count down and 4 starts the game. Then 5, 6, 5, 6 repeat, because
		// reaching Length wraps StepIndex back to StartStep + 1.
		if (this.StepTimer.Update(Time.deltaTime) == 0) {
			if (this.StepIndex <= StartStep) {
				this.StepTimer.Set(this.StepDur);
			} else {
				this.StepTimer.Set(this.LateStepDur);
			}
			this.StepTimer.Start();
			this.NextStep();
			if (this.StepIndex == this.TextSteps.Length) {
				this.StepIndex = StartStep + 1;
			}
		}
	}

	// in seconds
	IEnumerator DelayStartGame(float duration = 0.2f) {
		yield return new WaitForSeconds(duration);
		this.DispatchStartGame();
	}

	void NextStep() {
		if (this.active == false) {
			this.CountText.text = string.Empty;

			// StepIndex does not advance here, so Update keeps calling this each period while the
			// text stays blank.
			return;
		}

		if (this.StepIndex < StartStep) {
			SoundManager.Instance.PlayOnce(SoundManager.Instance.CountDownClip, "SFX");
		}
		if (this.StepIndex == StartStep) {
			SoundManager.Instance.TriggerGameMusic();
			SoundManager.Instance.PlayOnce(SoundManager.Instance.StartGameClip, "SFX");
			this.DispatchStartGame();
		}
		this.CountText.text = this.TextSteps[this.StepIndex++];
	}

	void DispatchStartGame() {
		EventSystem.DispatchEvent(Game.GameSession, GameEvents.GameState.GameStart, null);
	}
}
