/*
 * A serializable game-state event carrying three grid positions, for placement, attack and
 * selection, all set by its constructor.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CursorUpdateEvent : GamestateEvent {
    public Int2 PlacementPos;
    public Int2 AttackPos;
    public Int2 SelectPos;

    public CursorUpdateEvent(Int2 placementPos, Int2 attackPos, Int2 selectPos) {
        PlacementPos = placementPos;
        AttackPos = attackPos;
        SelectPos = selectPos;
    }
}
