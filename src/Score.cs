/*
 * Runs one player's scoreboard: score and name text refreshed every frame, a health readout with
 * blinking warnings, bonus popups, and a light that breaks on each tray contact. Inert-state
 * events compute health, which Update applies once per frame through SetHP. When any player enters
 * the lose state, every Score waits three seconds and hides its texts. Those whose PlayerIndex
 * differs from the loser's record a round win with the accumulated RoundTime, dispatch GameOver
 * and start the interlude.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {
    public int Lines;
    public int RoundsWon;
    public int PlayerIndex;

    //texts
    public Text LineText;
    public Text DangerText;
    public Text HealthText;
    public Text BonusText;
    public Text TrayText;

    public Material[] VictoryMat;

    public ParticleSystem[] BustedLightParticlesPoof;
    public ParticleSystem[] BustedLightParticlesSparks;
    public Text NameText;


    /// <summary>
    /// Pending health from OnInertStateUpdate; DirtyHealth marks it for SetHP in the next Update,
    /// so several updates within one frame apply only the last.
    /// </summary>
    int Health;
    bool DirtyHealth = false;
    /// <summary>
    /// Count of tray contacts so far; it picks the next light to break and lowers the health level
    /// at which blinking starts.
    /// </summary>
    int TrayCount = 0;

    //playerIndex state
    public float RoundTime;

    //mutable
    public Coroutine DangerCoroutine    = null;
    public Coroutine HealthCoroutine    = null;
    public Coroutine BonusCoroutine     = null;
    public bool      BonusEnabled       = false;


    // Use this for initialization
    void Start () {
        EventSystem.Connect(Game.GameSession, GameEvents.Player.EnterLoseState, OnEnterLoseState);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.TrayContact, OnNextTray);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.UpdateInertState, OnInertStateUpdate);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.TrayIsSet, OnTraySet);
        EventSystem.Connect(Game.GameSession, GameEvents.Player.ScoreBonus, OnBonus);

        TrayText.enabled = true;
        HealthText.enabled = true;

        // Starts full; 8 is not below MAX minus TrayCount, so no blink begins.
        SetHP(8);

        foreach(var mat in VictoryMat)
        {
            mat.SetColor("_EmissionColor", Color.white);
        }

        UpdateScore();
    }

    void OnTraySet(EventData evt)
    {
        var data                    = (EventData<int,int>)evt;
        var player                  = data.Value;

        if(player != PlayerIndex)   { return; }

        // Value2 is the index of the tray just set (0 to 2); its board size is 8 minus that.
        var traySize                = 8 - data.Value2;

        // Trays past index 2 do not change health.
        if(traySize < 6)            { return; }

        SetHP(traySize);
    }

    void OnBonus(EventData evt)
    {
        var data                    = (ScoreEvent)evt;

        if(data.Player != PlayerIndex) { return; }
        
        BonusText.text              = data.Name;

        // The running bonus blink is stopped and BonusEnabled is reset, so the new BonusSeq is not
        // skipped by its guard.
        if(BonusCoroutine != null)
        {
            StopCoroutine(BonusCoroutine);
            BonusEnabled            = false;
        }

        BonusCoroutine              = StartCoroutine(BonusSeq());
    }

    IEnumerator BonusSeq()
    {
        if(BonusEnabled)          { yield break; }

        BonusEnabled = true;

        // endOn false leaves the bonus text hidden afterwards.
        yield return StartCoroutine(BlinkSeq(BonusText, false, 4));

        BonusEnabled = false;
    }

    IEnumerator BlinkSeq(Text text, bool endOn = true, int blinks = 4, float delay = 0.5f, float duration = 0.65f)
    {
        // Timing is a 0.35 s wait, then for each blink duration on and 0.35 s off; the defaults
        // give 0.35 + 4 × 1.0 = 4.35 s.
        yield return new WaitForSeconds(0.35f);

        for(int i = 0; i < blinks; ++i)
        {
            text.enabled = true;
            yield return new WaitForSeconds(duration);

            text.enabled = false;
            yield return new WaitForSeconds(0.35f);
        }

        if(endOn)
        {
            text.enabled = true;
        }
    }

    void OnInertStateUpdate(EventData evt)
    {
        var data                    = (PlayerInertUpdateEvent)evt;

        if(data.playerIndex != PlayerIndex)
        {
            return;
        }

        Health                      = 8 - data.tray - data.inert;
        DirtyHealth                 = true;
    }

    void SetHP(int value)
    {
        const         int MAX       = 8;

        value                       = Mathf.Clamp(value, 0, MAX);
        HealthText.text             = "     " + value;

        // Health blinks when it is at least 1 and below MAX minus TrayCount; with TrayCount 1, a
        // value of 5 blinks health, and a value of 2 also blinks the danger text. Each new blink
        // replaces the previous one of its kind.
        if(value < MAX - TrayCount && value > 0)
        {
            if(value < 3)
            {
                if(DangerCoroutine != null)
                {
                    StopCoroutine(DangerCoroutine);
                }

                DangerCoroutine     = StartCoroutine(BlinkSeq(DangerText));
            }

            if(HealthCoroutine != null)
            {
                StopCoroutine(HealthCoroutine);
            }

            HealthCoroutine         = StartCoroutine(BlinkSeq(HealthText));
        }

        // At zero, all blinking stops with health shown and danger hidden, whatever state the
        // blink left them in.
        if(value == 0)
        {
            if(DangerCoroutine != null)
            {
                StopCoroutine(DangerCoroutine);
            }

            if(HealthCoroutine != null)
            {
                StopCoroutine(HealthCoroutine);
            }

            HealthText.enabled      = true;
            DangerText.enabled      = false;
        }
    }

    // Update is called once per frame
    void Update () {
        // RoundTime grows every frame and is the value AddRoundWin reports to ScoreManager.
        RoundTime += Time.deltaTime;

        UpdateScore();
        UpdateName();

        if(DirtyHealth)
        {
            DirtyHealth = false;

            SetHP(Health);
        }
    }

    void InterludeIfNecessary(bool skipInterlude = false)
    {
        if(!GameModeManager.Instance.InTutorial())
        {
            StartCoroutine(InterludeDelay(1f, skipInterlude));
        }
        else
        {
            EventSystem.DispatchEvent(Game.GameSession, MenuEvents.MenuIndicateGameAdvance);
        }
    }

    IEnumerator InterludeDelay(float delay, bool skipInterlude = false)
    {
        yield return new WaitForSeconds(delay);

        EventSystem.DispatchEvent(Game.GameSession, MenuEvents.StartInterlude);

        if(skipInterlude)
        {
            // With skipInterlude set, this object's StartInterlude event carries a null Score
            // instead of this instance.
            EventSystem.DispatchEvent(gameObject, MenuEvents.StartInterlude, new EventData<Score>(null));
        }
        else
        { 
            EventSystem.DispatchEvent(gameObject, MenuEvents.StartInterlude, new EventData<Score>(this));
        }
    }

    IEnumerator AddRoundWin(bool loser)
    {
        yield return new WaitForSeconds(3.0f); //Give the player the chance to see the scoreboard for a few seconds 

        // All blink coroutines are stopped before the texts are hidden, so none turns a text back
        // on mid-blink.
        if(DangerCoroutine != null)
        {
            StopCoroutine(DangerCoroutine);
        }

        if(BonusCoroutine != null)
        {
            StopCoroutine(BonusCoroutine);
        }

        if(HealthCoroutine != null)
        {
            StopCoroutine(HealthCoroutine);
        }

        DangerText.enabled      = false;
        BonusText.enabled       = false;
        TrayText.enabled        = false;
        HealthText.enabled      = false;
        
        // loser is true when this player is the one who lost; that instance only hides its texts.
        if(loser)
        {
            yield break;
        }

        ScoreManager.Instance.AddRoundWin(PlayerIndex, RoundTime); //Add to ScoreManager
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.GameState.GameOver, new EventData()); //Tell everyone we are done
        EventSystem.DispatchEvent(Game.GameSession, MenuEvents.MenuIndicateGameAdvance, new EventData());

        InterludeIfNecessary(skipInterlude:true);
    }

    IEnumerator LoseLightAnim(int index)
    {
        // Indices above 2 are ignored, so only the first three contacts play the animation.
        if(index > 2)
        {
            yield break;
        }

       Color vis                    = Color.white;
       Color invis                  = Color.black;

       Material vMat                = VictoryMat[index];

       BustedLightParticlesPoof[index].Play();
       BustedLightParticlesSparks[index].Play();

       vMat.SetColor("_EmissionColor", vis);

       float dur                    = 0.4f;

       // Three flickers of 0.2 s off and 0.4 s eased back on, then a final 0.4 s fade leaves the
       // light dark.
       for(int i = 0; i < 3; ++i)
       {
            yield return StartCoroutine(Tween.MatEmmission(vMat, vis, invis, dur * 0.5f, null));
            yield return null;
            yield return StartCoroutine(Tween.MatEmmission(vMat, invis, vis, dur, Easing.QuadInOut));
            yield return null;
       }

       yield return StartCoroutine(Tween.MatEmmission(vMat, vis, invis, dur, Easing.QuadInOut));
    }

    void UpdateName()
    {
        NameText.text = ScoreManager.Instance.GetPlayerName(PlayerIndex);
    }

    void UpdateScore()
    {
        // N0 formats with group separators and no decimals.
        LineText.text = ScoreManager.Instance.GetTotalScore(PlayerIndex).ToString("N0");
    }

    void OnNextTray(EventData evt)
    {
        var traySetEv               = (EventData<int>)evt;

        int playerID                = traySetEv.Value;

        if(playerID != PlayerIndex)   { return; }

        // The post-increment makes the first contact animate light 0 and the second light 1.
        StartCoroutine(LoseLightAnim(TrayCount++));
    }

    void OnEnterLoseState(EventData evt)
    {
        int playerID                = ((PlayerEvent)evt).playerIndex;

        // Every Score instance receives this event; the comparison tells each one whether it is
        // the loser.
        StartCoroutine(AddRoundWin(PlayerIndex == playerID));
    }
}
