/*
 * Knocks a tray away when TriggerHit is called, with a camera shake, a sound, a rumble and a
 * TrayContact event for its player, and puts it back when a TrayIsSet event names that player.
 */
using EZCameraShake;
using UnityEngine;

public class FlyAwayOnCollision : MonoBehaviour
{
    private Rigidbody rb;
    Vector3 force = new Vector3(0, 10f, -11f);
    Vector3 angVel = new Vector3(-30f, -30f, -30f);
    CameraShaker mainCamShake;
    SoundManager sm;
    int TrayCount;
    public int player;

    // Use this for initialization
    void Start()
    {
        EventSystem.Connect(Game.GameSession, GameEvents.Board.TrayIsSet, OnTrayIsSet);
        rb = GetComponent<Rigidbody>();

        mainCamShake = CameraShaker.GetInstance("MainCam ShakeLayer");
        sm       = SoundManager.Instance;    
    }

    public void TriggerHit()
    {
        rb.AddForce(force);
        rb.angularVelocity = angVel;
        // EZCameraShake takes magnitude, roughness, fade-in and fade-out; each earlier hit raises
        // them, so TrayCount 0 gives 4, 4, 0, 0.5 and TrayCount 2 gives 8, 6, 0, 1.1.
        mainCamShake.ShakeOnce(4f + TrayCount * 2, 4f + TrayCount * 1,0, .5f + TrayCount * .3f);
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Board.TrayContact, new EventData<int>(player));

        sm.PlayOnce(sm.TrayContact_Clip, "SFX");

        RumbleEventData rdata = new RumbleEventData(player, RumblePreset.TrayHit, 1);
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Input.Rumble, rdata);

        TrayCount++;
    }

    void OnTrayIsSet(EventData evt)
    {
        // The cast throws if the event carries anything other than EventData<int>.
        EventData<int> e = (EventData<int>)evt;
        if (e.Value != player)
            return;

        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.localPosition = Vector3.zero;
        transform.rotation = new Quaternion();
    }
}
