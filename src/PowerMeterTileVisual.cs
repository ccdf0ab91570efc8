/*
 * Draws one cell of a power meter as a sprite with particles, with its throb phase staggered by
 * its grid column. Set always records the fill state, but the visuals follow it only after
 * Activate. Activate waits until the throb animation begins a new pulse, then applies the stored
 * state. Init must run before Activate, because the wait reads the throb Init creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WorldGrids;

public class PowerMeterTileVisual : MonoBehaviour
{
    public int Player;
    public SpriteRenderer m_Sprite;
    private ParticleSystem[] m_Particles;
    private Throbber m_Throbber;
    private Throbber.ThrobInstance throb;
    [HideInInspector]
    public int Rank;
    private WorldGridTile GridTile;
    private bool active;
    private bool filled;

    private void Awake()
    {
        GridTile = GetComponent<WorldGridTile>();
        m_Particles = GetComponentsInChildren<ParticleSystem>();
        m_Throbber = m_Sprite.GetComponent<Throbber>();
    }

    private void Start()
    {
        Set(false);
        // Rank is the tile's grid column, used to order the throb offsets.
        Rank = (int)GridTile.GridCoord.x;
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.RegisterMeterTile, new EventData<PowerMeterTileVisual>(this));
    }

    public void Init()
    {
        throb = ThrobPresets.GainPower();
        // Each rank lags 0.05 further, e.g. rank 4 shifts the phase by −0.2.
        throb.SyncOffset -= Rank * 0.05f;
        m_Throbber.Play(throb);
    }

    public void Set(bool fill)
    {
        filled = fill;
        if (!active)
            return;
        // Particles start or stop only when the sprite actually toggles, so repeated Set calls
        // with the same value do not restart them.
        if (fill && !m_Sprite.enabled)
        {
            foreach (ParticleSystem particle in m_Particles)
                particle.Play();
        }
        if (!fill && m_Sprite.enabled)
        {
            foreach (ParticleSystem particle in m_Particles)
                particle.Stop();
        }
        m_Sprite.enabled = fill;
    }

    public void Deactivate()
    {
        active = false;
        foreach (ParticleSystem particle in m_Particles)
            particle.Stop();
        m_Sprite.enabled = false;
    }

    public void Activate()
    {
        this.StartCoroutine(SyncedActivate());
    }

    /// <summary>
    /// Show and Hide change only the sprite; they leave particles and the stored fill state as they
    /// are.
    /// </summary>
    public void Show()
    {
        m_Sprite.enabled = true;
    }

    public void Hide()
    {
        m_Sprite.enabled = false;
    }

    private IEnumerator SyncedActivate()
    {
        while (!throb.NewPulseStarted)
            yield return null;
        active = true;
        // Set starts or stops the particles along with the sprite.
        Set(filled);
    }
}
