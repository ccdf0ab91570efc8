/*
 * Turns board events from the game session into sound effects and controller rumble. Awake
 * subscribes to line clears and attacks, and Start caches the SoundManager. Each handler casts the
 * event to its concrete type, picks a clip and rumble preset from the counts it carries, and
 * dispatches rumble back on the session. Attack clips are queued in SoundManager and play on its
 * next Update.
 */
using UnityEngine;

public class GameSoundLogic : MonoBehaviour {

    private SoundManager sm;

    void Awake () {
        EventSystem.Connect(Game.GameSession, GameEvents.Board.LineClear, OnLineClear);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.Attacked, OnAttack);
	}

    // Use this for initialization
    void Start()
    {
        sm = SoundManager.Instance;
    }
	
	private void OnLineClear(EventData evt)
    {
        LineClearEvent clearEvent = (LineClearEvent)evt;

        int lines = clearEvent.Lines;
        int player = clearEvent.Player;

        // Zero lines means a plain placement: the place sound and a Place rumble, then nothing
        // else.
        if(lines == 0)
        {
            sm.PlayRandom(sm.RandomPlacePieceClip, AudioLayers.SFX);

            RumbleEventData RD = new RumbleEventData(clearEvent.Player, RumblePreset.Place, 1);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, RD);
            return;
        }

        // On a clear the place sound is optional; wasted power replaces the clear sound and sends
        // no rumble.
        if (sm.PlayPlaceOnClear)
            sm.PlayRandom(sm.RandomPlacePieceClip, AudioLayers.SFX);
        if (clearEvent.WastedPower)
        {
            sm.PlayOnce(sm.WastedPowerClip, AudioLayers.SFX);
        }
        else if (clearEvent.Lines - 1 == 0)
        {
            // Exactly one line gives a Clear rumble and a single-clear clip; 2 lines use the
            // double clip, 3 or more the triple clip, both with Multiclear rumble.
            RumbleEventData RD = new RumbleEventData(player, RumblePreset.Clear, 1);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, RD);
            sm.PlayRandom(sm.RandomSingleClearLineClip, AudioLayers.SFX);

        }
        else if(clearEvent.Lines - 1 == 1)
        {
            RumbleEventData RD = new RumbleEventData(player, RumblePreset.Multiclear, 1);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, RD);
            sm.PlayRandom(sm.RandomDoubleClearLineClip, AudioLayers.SFX);
        }
        else
        {
            RumbleEventData RD = new RumbleEventData(player, RumblePreset.Multiclear, 1);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, RD);
            sm.PlayRandom(sm.RandomTripleClearLineClip, AudioLayers.SFX);
        }
    }

    private void OnAttack(EventData evt)
    {
        AttackEvent aEvt = (AttackEvent)evt;
        // The opponent is 1 when the attacker is 0, and 0 for any other player value; it gets the
        // Attack rumble scaled by DestroyedCount.
        int other = 0;
        if(aEvt.Player == 0)
        {
            other = 1;
        }

        RumbleEventData RD = new RumbleEventData(other, RumblePreset.Attack, aEvt.DestroyedCount);
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, RD);
        if (aEvt.DestroyedCount > 0)
        {
            // The index is DestroyedCount - 1, so 1 destroyed picks the first clip; SoundManager
            // clamps counts past the array end.
            sm.PlayAttackDestroyClip(aEvt.Player, aEvt.DestroyedCount - 1);

            RumbleEventData RD2 = new RumbleEventData(aEvt.Player, RumblePreset.Damage, aEvt.DestroyedCount);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, RD2);
        }
        else 
        {
            // Target clip tier from TargetedCount: 0 to 2 gives 0, 3 to 7 gives 1, 8 or more keeps
            // 2; for example 5 targets picks 1.
            int option = 2;

            if(aEvt.TargetedCount < 3)
            {
                option = 0;
            }
            else if (aEvt.TargetedCount < 8)
            {
                option = 1;
            }
            RumbleEventData RD2 = new RumbleEventData(aEvt.Player, RumblePreset.Mark, aEvt.TargetedCount);
            EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, RD2);
        
            sm.PlayAttackTargetClip(aEvt.Player, option);
        }
    }
}
