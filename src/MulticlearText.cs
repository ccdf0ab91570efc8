/*
 * Shows the cleared-line total over a player's board and pulses it for 2.8 s. Awake detaches the
 * object from its parent but keeps that parent, so each showing can snap to the parent's current
 * position. A flag stops new clears from starting a second showing while one runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MulticlearText : MonoBehaviour
{
    public int player;
    public Text text;
	public Canvas canvas;

    Transform saveParent;
    bool animatingThrob;

    void Awake()
    {
        saveParent = transform.parent;
        transform.SetParent(null);

        EventSystem.Connect(Game.GameSession, GameEvents.Board.LineClear, OnLineClear);
        canvas.enabled = false;
    }

    void OnLineClear(EventData evt)
    {
        // Clears that arrive during a showing are dropped, not queued.
        if (animatingThrob)
        {
            return;
        }

        LineClearEvent clearEvent = (LineClearEvent)evt;
        if(clearEvent.Player != player)
        {
            return;
        }

        if(clearEvent.Lines == 0 || clearEvent.WastedPower)
        {
            return;
        }

        StartCoroutine(TextSeq(clearEvent.Total));
    }
    
	IEnumerator TextSeq(int power)
	{
        animatingThrob = true;

        transform.position = saveParent.position;
        // Pulled .45 units toward negative z from the parent's position.
        transform.position -= new Vector3(0, 0, .45f);

        canvas.enabled = true;
        text.text = power.ToString();

        Throbber.ThrobInstance throb = ThrobPresets.Multiclear();
        Throbber.DispatchPlay(gameObject.name, throb);

        yield return new WaitForSeconds(2.8f);
        Throbber.Stop(throb);

        canvas.enabled = false;
        animatingThrob = false;
    }
}
