/*
 * Hands out piece kinds from five buckets, each drawn as a deck: an empty deck is refilled with
 * Count copies of every configured entry, and each draw removes its card. It follows both players'
 * progress through inert-state events and picks one of three deck compositions from the higher
 * value. It announces itself on Start and OnDestroy through piece-store events.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class PieceStore : MonoBehaviour
{
    float P1Progress = 0;
    float P2Progress = 0;
    public float BaseSpawnTime = 2.5f;

    public int[] BaseDeckComposition = new int[5];
    public int[] MidGameDeckComposition = new int[5];
    public int[] EndGameDeckComposition = new int[5];

    public float MidGameValue = .4f;
    public float EndGameValue = .7f;

    public float ItemScale = .3f;

    [Serializable]
    public class PieceCount
    {
        public PieceKind Piece;
        public int Count = 2;
    }

    public PieceCount[] OneBucket;
    public PieceCount[] TwoBucket;
    public PieceCount[] ThreeBucket;
    public PieceCount[] FourBucket;
    public PieceCount[] FiveBucket;

    List<PieceKind> OneBucketDeck = new List<PieceKind>();
    List<PieceKind> TwoBucketDeck = new List<PieceKind>();
    List<PieceKind> ThreeBucketDeck = new List<PieceKind>();
    List<PieceKind> FourBucketDeck = new List<PieceKind>();
    List<PieceKind> FiveBucketDeck = new List<PieceKind>();

    System.Random rand = new System.Random(System.DateTime.Now.Millisecond);

    private void Awake() {
        rand = new System.Random(System.DateTime.Now.Millisecond);
    }

    void Start()
    {
        // The clock seed is applied in Awake and again here, so a seed from SetSeed holds only if
        // it is set after Start.
        rand = new System.Random(System.DateTime.Now.Millisecond);
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.PieceStoreAdded, new PieceStoreEvent(this));
    }

    private void OnDestroy() {
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.PieceStoreRemoved, new PieceStoreEvent(this));
    }

    public void SetSeed(int seed) {
        rand = new System.Random(seed);
    }

    public int[] GetDeckComp() {
        // Both thresholds are strict, so with the defaults a progress of exactly 0.7 still yields
        // the mid-game composition.
        float Prog = Mathf.Max(P1Progress, P2Progress);
        if (Prog > EndGameValue)
            return EndGameDeckComposition;
        if (Prog > MidGameValue)
            return MidGameDeckComposition;
        return BaseDeckComposition;
    }

    public PieceKind DrawFromOneBucket() {
        if (OneBucketDeck.Count == 0)
            FillBucket(ref OneBucketDeck, OneBucket);
        return RandomDraw(ref OneBucketDeck);
    }

    public PieceKind DrawFromTwoBucket() {
        if (TwoBucketDeck.Count == 0)
            FillBucket(ref TwoBucketDeck, TwoBucket);
        return RandomDraw(ref TwoBucketDeck);
    }

    public PieceKind DrawFromThreeBucket() {
        if (ThreeBucketDeck.Count == 0)
            FillBucket(ref ThreeBucketDeck, ThreeBucket);
        return RandomDraw(ref ThreeBucketDeck);
    }

    public PieceKind DrawFromFourBucket() {
        if (FourBucketDeck.Count == 0)
            FillBucket(ref FourBucketDeck, FourBucket);
        return RandomDraw(ref FourBucketDeck);
    }

    public PieceKind DrawFromFiveBucket() {
        if (FiveBucketDeck.Count == 0)
            FillBucket(ref FiveBucketDeck, FiveBucket);
        return RandomDraw(ref FiveBucketDeck);
    }

    /// <summary>
    /// Each entry adds Count copies, so Count 2 for three kinds gives a deck of six cards before
    /// any draw.
    /// </summary>
    void FillBucket(ref List<PieceKind> deck, PieceCount[] bucket) {
        foreach (var pc in bucket) {
            for (int i = 0; i < pc.Count; i++) {
                deck.Add(pc.Piece);
            }
        }
    }

    public int PieceStoreRandom(int rangeTop) {
        return rand.Next(0, rangeTop);
    }

    /// <summary>
    /// Drawing removes the card, so every copy comes out once before FillBucket runs again.
    /// </summary>
    PieceKind RandomDraw(ref List<PieceKind> deck) {
        int index = PieceStoreRandom(deck.Count);
        PieceKind drawn = deck[index];
        deck.RemoveAt(index);
        return drawn;
    }

    void OnInertUpdate(EventData evt) {
        PlayerInertUpdateEvent data = evt as PlayerInertUpdateEvent;
        // Index 0 updates the first player, and any other index updates the second.
        if (data.playerIndex == 0) {
            P1Progress = CalcProgress(data);
        } else {
            P2Progress = CalcProgress(data);
        }
    }

    float CalcProgress(PlayerInertUpdateEvent data) {
        // Example: tray 2, inert 3 and hurt 0 give 0 + 0.30 + 0.15 = 0.45, which is above the
        // default MidGameValue of 0.4.
        return data.hurt / (16 - data.tray * 2) + (data.tray * .15f) + (data.inert * 0.05f);
    }

    private void OnEnable() {
        // Paired with OnDisable, so a disabled store stops tracking progress.
        EventSystem.Connect(Game.GameSession, GameEvents.Board.UpdateInertState, OnInertUpdate);
    }

    private void OnDisable() {
        EventSystem.Disconnect(Game.GameSession, GameEvents.Board.UpdateInertState, OnInertUpdate);
    }
}

/// <summary>
/// Carries the store that sent a PieceStoreAdded or PieceStoreRemoved event.
/// </summary>
public class PieceStoreEvent : EventData {
    public PieceStore Store;
    public PieceStoreEvent(PieceStore store) {
        Store = store;
    }
}
