/*
 * Runs a cell-snapped cursor that moves in integer steps validated by SelectionLogic, animates its
 * sprite to the matching world position and sends each accepted move over the network. Show pops
 * the sprite in and then loops a blink until Hide or a successful Select sets PlayerNoticed, which
 * every animation coroutine checks. TransitionActive, set between the NextTray and TrayIsSet
 * events, cancels an appearance that would start during a tray change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PlayerController))]
public class GridCursor : MonoBehaviour {
    public Transform SpriteTransform;
    public SpriteRenderer Sprite;
    public SpriteRenderer GlowSprite;
    public SelectionGridLogic SelectionLogic;
    public Int2 Position;
    public float MoveDuration = 0.1f;

    private PlayerController Controller;
    private bool MoveAnimActive;
    /// <summary>
    /// Stop flag shared by Hide, Select and the activation and blink coroutines.
    /// </summary>
    private bool PlayerNoticed;
    private Color StartColor;

    /// <summary>
    /// True from NextTray until TrayIsSet; an appearance starting then is cancelled.
    /// </summary>
    private bool TransitionActive;

    void Awake() {
        EventSystem.Connect(Game.GameSession, GameEvents.Board.TrayIsSet, OnTrayIsSet);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.NextTray, OnNextTray);

        // The glow renderer is created as a child of Sprite at twice its scale, drawn at sorting
        // order 2 and hidden until ActivationAnim.
        GameObject go = new GameObject();

        // Non-Sleazy GameObject Transform and SpriteRender Initializer
        var t = go.transform;
        t.parent = Sprite.transform;
        t.localPosition = Vector3.zero;
        t.rotation = new Quaternion();
        t.localScale *= 2;

        GlowSprite = go.AddComponent<SpriteRenderer>();
        GlowSprite.sortingOrder = 2;
        GlowSprite.enabled = false;

        EventSystem.Connect(Game.GameSession, GameEvents.GameState.RoundOver, OnDisablingEvent);
        EventSystem.Connect(Game.GameSession, GameEvents.GameState.GameOver, OnDisablingEvent);
    }

    void OnDisablingEvent(EventData evt) {
        Hide();
		enabled = false;
    }

    void Start()
    {
        GlowSprite.sprite = TextureManager.Instance.SquareGlowTexture;

        // The controller is read from the parent object.
        Controller = transform.parent.GetComponent<PlayerController>();
        Color color = PlayerManager.Instance.GetPlayerData(Controller.PlayerIndex).Colors.Cursor;
        Sprite.color = color;
        StartColor = color;

        // Subtracting 1 from alpha makes the glow of a fully opaque cursor color start
        // transparent.
        GlowSprite.color = color - new Color(0,0,0,1f);

        if (Controller.PlayerIndex % 2 == 0) GlowSprite.flipX = true;
    }

    void OnNextTray(EventData evt) {
        TransitionActive = true;
    }

    void OnTrayIsSet(EventData evt) {
        TransitionActive = false;
    }
    
    public void NetworkMove(Vector2 pos) {
        // Float coordinates are truncated, and the move is not sent back out.
        SetPosition(new Int2((int)pos.x, (int)pos.y));
    }
	
	public void MoveDirection(Int2 changePos)
    {
        Int2 validPos;
        // ValidateMovement writes the permitted cell, which may be the current one.
        SelectionLogic.ValidateMovement(Position, Position + changePos, out validPos);

		// Only a real change is sent and applied.
		if(Position != validPos) {
			NetInputManager.Instance.SendInput("cursor", Controller.PlayerIndex, new Vector2(validPos.X, validPos.Y));
			SetPosition(validPos);
		}
    }

    public void Hide()
    {
        // Setting PlayerNoticed ends ActivationAnim and BlinkOnceAnim at their next check.
        PlayerNoticed = true;
        GlowSprite.enabled = false;
        Sprite.enabled = false;
    }

    public void Show() {
        PlayerNoticed = false;
        StartCoroutine(ActivationAnim());
        // The sprite jumps to its cell at once, while the scale-up waits 0.1 s.
        SetRealPos();
    }

    IEnumerator ActivationAnim() {
        yield return new WaitForSeconds(0.1f);
        // A tray transition or a Hide during the delay cancels the appearance.
        if (TransitionActive || PlayerNoticed) yield break;

        PlayerNoticed = false;
        Sprite.color = StartColor;
        float duration = 0.2f;

        Sprite.enabled = true;
        Sprite.transform.localScale = Vector3.zero;
        GlowSprite.enabled = true;
        float startTime = Time.time;
        float endTime = startTime + duration;
        Vector3 start = Vector3.zero;
        Vector3 diff = new Vector3(1f, 1f, 1f);
        float t;
        // Scales the sprite linearly from 0 to 1 over 0.2 s; a Hide midway breaks out.
        while (Time.time < endTime)
        {
            if (PlayerNoticed) break;
            t = (Time.time - startTime) / duration;
            if (t > 1f) t = 1f;
            t = Easing.Linear(t);
            Sprite.transform.localScale = start + diff * t;
            yield return null;
        }

        // The final scale is set exactly, since the loop can stop before t reaches 1.
        t = Easing.Linear(1f);
        Sprite.transform.localScale = start + diff * t;

        if (PlayerNoticed) yield break;
        
        StartCoroutine(BlinkOnceAnim());
    }

    IEnumerator BlinkOnceAnim() {
        Sprite.color = StartColor;

        Color endColor = StartColor;
        endColor.a = .4f;
        Vector3 endScale = new Vector3(.92f, .92f, 1f);

        // Each cycle starts scale and glow tweens of dur in parallel and waits on two sprite
        // tweens of dur/2, so a cycle takes about dur; it repeats until PlayerNoticed is set.
        while (!PlayerNoticed)
        {
            float dur = .6f;

            StartCoroutine( Tween.Scale(Sprite.transform, endScale, dur, Easing.LinearReturn) );
            StartCoroutine( Tween.Color(GlowSprite, endColor, dur, Easing.LinearReturn) );
            yield return StartCoroutine(Tween.Color(Sprite, Color.white, dur / 2, Easing.LinearReturn));
            yield return StartCoroutine(Tween.Color(Sprite, Color.white, dur / 2, Easing.LinearReturn));
        }
    }

    public void SetPosition(Int2 position)
    {
        if (position.X == Position.X && position.Y == Position.Y) return;

        // A request during a running move animation is dropped.
        if (MoveAnimActive)
        {
            return;
        }

        // Position updates immediately, and the sprite follows over MoveDuration.
        Position = position;

        StartCoroutine(MoveAnim(SelectionLogic.GetRealPosition(position)));

        SoundManager.Instance.PlayRandom(SoundManager.Instance.RandomChangeSelectionClip, "SFX");
    }

    IEnumerator MoveAnim(Vector3 pos)
    {
        MoveAnimActive = true;

		yield return StartCoroutine( Tween.Pos(SpriteTransform, pos, MoveDuration) );

        MoveAnimActive = false;
    }

    public bool Select()
    {
        // A valid pick sets PlayerNoticed to stop the blink, then triggers a rumble and a pick-up
        // sound; an invalid one only plays the invalid sound.
        if (SelectionLogic.ValidateSelection(Controller, Position))
        {
            PlayerNoticed = true;

            RumbleEventData ev = new RumbleEventData(Controller.PlayerIndex, RumblePreset.PickUp);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, ev);
            
            SoundManager.Instance.PlayRandom(SoundManager.Instance.RandomPickUpClip, "SFX");

            return true;
        }
        else
        {
            SoundManager.Instance.PlayInvalid();
            return false;
        }
    }

    void SetRealPos() {
		SpriteTransform.position = SelectionLogic.GetRealPosition(Position);
    }

    public Vector3 GetRealPos() {
        return SpriteTransform.position;
    }
}
