/*
 * Drives the look of one cell in a player's grid from an integer state from -2 to 2, which indexes
 * the palette colours and tile sprites at state + 2. Start loads the player's palette, sprites and
 * camera shaker, registers the cell with the board by event, and begins an endless pulse on the
 * targeted marker. SetState is the central entry point: it changes the sprites and sorting order,
 * and when animating it also chooses intro, destroy, particle and shake effects from the old and
 * new state. ClearAnimation flashes the cell through the cleared colour and then reapplies its
 * state through SetState or Kill.
 */
using UnityEngine;
using System.Collections;
using WorldGrids;
using EZCameraShake;

public class PlayerTileVisual : MonoBehaviour
{

    public int PlayerIndex;
    private Sprite[] TileSprites;

    // Renderers
    public SpriteRenderer TileSprite;
    public SpriteRenderer TargetedSprite;
    public SpriteRenderer BorderSprite;

    // Effects
    public Transform TargetScaleTransform;
    public ParticleSystem AttackParticles;
    public ParticleSystem ClearLineParticles;
    public Rigidbody2D RigidBodyRef;
    public Transform ClearParticlesTarget;
    private WorldGridTile GridTile;
    private PlayerManager.PlayerData.Palette Palette;
    public ParticleSystem PlacementParticles;
    private bool TargetPulseActive = true;
    private CameraShaker Shaker;

    // Detaching
    private Transform PrevParent;

    // Layers
    private int DefaultSpriteLayer;
    private int RaisedSpriteLayer;
    
    // Type
    private int State;
    public bool IsDead = false;

    /// <summary>
    /// For PlayerIndex 0 the shaker name is "p1 Player Grid".
    /// </summary>
    void Start()
    {
        // Get camera shaker
        Shaker = CameraShaker.GetInstance("p" + (PlayerIndex + 1).ToString() + " Player Grid");

        // Components
        GridTile = GetComponent<WorldGridTile>();
        DefaultSpriteLayer = TileSprite.sortingOrder;
        RaisedSpriteLayer = DefaultSpriteLayer + 1;

        Palette = PlayerManager.Instance.GetPlayerData(PlayerIndex).Colors;
        TileSprites = PlayerManager.Instance.GetPlayerData(PlayerIndex).Textures.GridUnitState;

        TargetedSprite.sprite = TextureManager.Instance.DamagedTexture;

        // Starts off as blank
        SetState(0, true);

        // Register tile with board
        TileData tile = new TileData(PlayerIndex, new Integer2(
            (int)GridTile.GridCoord.x,
            (int)GridTile.GridCoord.y),
            8,
            0,
            true
        );
        // The registration sends the grid coordinates truncated to integers, together with this
        // component, so the board can address the cell.
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RegisterTile, new EventData<PlayerTileVisual, TileData>(this, tile));
        EventSystem.Connect(Game.GameSession, GameEvents.Board.HidePlayerGridTiles, HidePlayerGrid);

        // Start throb anim - main continually running coroutine
        StartCoroutine(TargetThrobAnim());
    }

    //*
    //* Targeting showing/destroying effect
    //* 

    IEnumerator TargetIntroAnim()
    {
        float dur = 0.2f;

        Vector3 endScale = TargetScaleTransform.localScale;
        // The marker starts at three times its resting scale and shrinks back to it over 0.2 s.
        Vector3 startScale = endScale * 3f;
        TargetScaleTransform.localScale = startScale;
        yield return StartCoroutine(Tween.Scale(TargetScaleTransform, endScale, dur, Easing.QuadOut));
    }

    IEnumerator TargetThrobAnim()
    {

        #region Timvar

        float outRate = 0.8f;
        float outWait = 0;
        float inRate = 0.8f;
        float inWait = 0;
        float Freq = 1;

        #endregion

        // One pulse per 1.6 s; as in the throb loop, a cycle starts when Time.time % loopDur
        // wraps.
        float loopDur = outRate + outWait + inRate + inWait;
        float currMod = 0;
        float prevMod = 0;

        // First wait
        yield return new WaitForSeconds(0.1f);

        Vector3 startScale = TargetedSprite.transform.localScale;
        Color startColor = TargetedSprite.color;
        // The three-argument Color has alpha 1, so the sum lightens RGB by 0.8 and also raises
        // alpha by 1.
        Color endColor = startColor + new Color(0.8f, 0.8f, 0.8f);

        Vector3 scaleAddition = new Vector3(-0.1f, -0.1f, 0);

        while (true)
        {
            currMod = Time.time % loopDur;

            if (currMod < prevMod)
            {
                prevMod = currMod;

                // Start tweenes
                if (TargetPulseActive)
                {
                    // Outside
                    Vector3 endScale = startScale + scaleAddition;
                    StartCoroutine(Tween.Color(TargetedSprite, endColor, outRate * Freq, Easing.QuadIn));
                    yield return StartCoroutine(Tween.Scale(TargetedSprite.transform, endScale, outRate * Freq, Easing.Linear));
                }
    
                // Inside
                yield return new WaitForSeconds(inWait * Freq);
                // The return tweens run even while TargetPulseActive is false, which only skips
                // the outward phase.
                StartCoroutine(Tween.Color(TargetedSprite, startColor, inRate * Freq, Easing.QuadOut));
                StartCoroutine(Tween.Scale(TargetedSprite.transform, startScale, inRate * Freq, Easing.Linear));
                
            }

            else
            {
                yield return null;
                prevMod = currMod;
            }
        }
    }

    IEnumerator TargetDestroySeq()
    {
        // Copy the target image
        GameObject copy = Instantiate(TargetScaleTransform.gameObject, TargetScaleTransform);
        Transform trans = copy.transform;
        // The fade acts on the copy's first child, whose colour with alpha 0 becomes the final
        // target.
        SpriteRenderer sprite = trans.GetChild(0).GetComponent<SpriteRenderer>();
        Color invisColor = sprite.color;
        invisColor.a = 0f;
       
        // Lift copy and do effects
        StartCoroutine(Tween.LocalPos(trans, new Vector3(0, 0, -0.4f), 0.5f, Easing.QuadOut));
        StartCoroutine(Tween.Scale(trans, new Vector3(2f, 2f, 2f), 0.5f, Easing.QuadOut));
        yield return StartCoroutine(Tween.Rotate2D(trans, 180f, 0.5f, Easing.QuadOut));

        // Fly off
        yield return StartCoroutine(Tween.Scale(trans, new Vector3(0.8f, 0.8f, 0.8f), 0.2f, Easing.QuadOut));

        // Sound Effect
        SoundManager.Instance.PlayClearTarget();

        // The copy is destroyed once the 0.6 s fade ends.
        StartCoroutine(Tween.Scale(trans, new Vector3(15f, 15f, 15f), 1f, Easing.QuadOut));
        StartCoroutine(Tween.LocalPos(trans, new Vector3(0, 0, -1f), 0.6f, Easing.QuadOut));
        yield return StartCoroutine(Tween.Color(sprite, invisColor, 0.6f, Easing.CubicOut));


        Destroy(copy);
    }

    //
    // Detaching for moving grid and restoring
    //
    public void Detach()
    {
        PrevParent = transform.parent;
        transform.SetParent(null);
    }

    public void Reattach()
    {
        // Also returns when Detach was never called; PrevParent is kept after reattaching.
        if (PrevParent == null) // Reattach not needed
            return;

        transform.SetParent(PrevParent);
    }

    public Vector2 GetWorldPosition()
    {
        Vector3 loc = transform.position;
        // Maps the world x and z to a 2D point and drops the height.
        return new Vector2(loc.x, transform.position.z);
    }

    public float GetScale()
    {
        return GridTile.Grid.AnchorScale.x;
    }

    public void SetForwardLayer()
    {
        TileSprite.sortingOrder = RaisedSpriteLayer;
    }

    /// <summary>
    /// Blanks the cell without animation and sets IsDead, which stops any later ClearAnimation.
    /// </summary>
    public void Kill()
    {
        IsDead = true;
        SetState(0, false);
    }

    public void SetState(int state, bool animate = true)
    {
        // Targeted state - ok with current state being blank since state is updated asynchronously
        int StateChange = state - State;
        // Moving to 2 from anything but -1 counts as -1. For example, 0 to 2 gives -1, so the
        // Target shake fires and no placement particles play, while -1 to 2 keeps +3 and plays
        // them.
        if (state == 2 && State != -1)
            StateChange = -1;

        // Non-animated state
        if (!animate)
        {
            if (state == -1 || state == 2)
                TargetedSprite.enabled = true;
            else
                TargetedSprite.enabled = false;
        }

        // Animated transition
        if (animate)
        {
            if (state == -1 || state == 2)
            {
                // The intro only plays when the marker becomes visible, not when it is already
                // showing.
                if (TargetedSprite.enabled == false)
                    StartCoroutine(TargetIntroAnim());
                TargetedSprite.enabled = true;
            }

            else
            {
                // Only a move to 0 with the marker showing runs the destroy sequence; other
                // untargeted states just hide the marker.
                if (state == 0 && TargetedSprite.enabled == true)
                    StartCoroutine(TargetDestroySeq());

                TargetedSprite.enabled = false;
            }

            // The attack effect needs a drop into -2.
            if (StateChange < 0 && state == -2)
                StartCoroutine(AttackEffect());

            if (StateChange > 0)
                PlacementParticles.Play();


            // Custom shake for certain events
            if (state == 1)
                Shaker.Shake(CameraShakePresets.Place);

            // The Destroy shake runs only on entering -2, not on reapplying it.
            if (state == -2 && State != -2)
                Shaker.Shake(CameraShakePresets.Destroy);

            else if (state == -1 || state == 2)
            {
                if (StateChange == -1)
                    Shaker.Shake(CameraShakePresets.Target);
            }
        }

        // state + 2 maps -2 to 2 onto indices 0 to 4 of both arrays.
        TileSprite.color = Palette.GridUnitState[state + 2];
        TileSprite.sprite = TileSprites[state + 2];

        // Only state 1 raises the tile and border one sorting order above their starting order.
        if (state == 1)
        {
            BorderSprite.sortingOrder = RaisedSpriteLayer;
            TileSprite.sortingOrder = RaisedSpriteLayer;
        }
        else
        {
            BorderSprite.sortingOrder = DefaultSpriteLayer;
            TileSprite.sortingOrder = DefaultSpriteLayer;
        }

        if (state == -2)
            BorderSprite.enabled = false;
        else
            BorderSprite.enabled = true;

        State = state;
    }

    public IEnumerator ClearAnimation(float dur)
    {
        // Do not animate when dead
        if (IsDead)
            yield break;

        // Index 2 is the colour for state 0.
        Color end = Palette.GridUnitState[2];
        Color mid = Palette.GridUnitCleared;

        // Remove any targeted transparency
        if (State == -2)
        {
            end = Palette.GridUnitState[0];
            // Multiplying by alpha scales all four channels before alpha is forced to 1. For
            // example, (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 1).
            mid *= mid.a;
            mid.a = 1;
        }
            
        // Each leg takes dur, so the whole flash takes 2 × dur.
        yield return StartCoroutine(Tween.Color(TileSprite, mid, dur));
        yield return StartCoroutine(Tween.Color(TileSprite, end, dur));

        // End animation
        if (IsDead)
            Kill();

        else
            SetState(State);
    }

    IEnumerator AttackEffect()
    {
        // Re-enables the tile sprite, which HidePlayerGrid may have turned off, before the
        // particles play.
        TileSprite.enabled = true;
        AttackParticles.Play();
        yield return null;
    }

    private void HidePlayerGrid(EventData evt)
    {
        // The event carries a player number, and only tiles with the same PlayerIndex hide.
        int playerNum = ((EventData<int>)evt).Value;
        if (playerNum == PlayerIndex)
        {
            BorderSprite.enabled = false;
            TileSprite.enabled = false;
        }
    }

    private void ClearParticles(bool powerMaxed)
    {
        ParticleAttraction particleAttract = ClearLineParticles.GetComponent<ParticleAttraction>();
        
        // When power is maxed, the attraction component is switched off; otherwise the particles
        // are sent toward ClearParticlesTarget.
        if (powerMaxed)
            particleAttract.enabled = false;
        else
            particleAttract.SetTarget(ClearParticlesTarget);
        ClearLineParticles.Play();
    }
}
