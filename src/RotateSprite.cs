/*
 * Spins a Rigidbody about one of the transform's axes, read in world space once at Awake, so later
 * turns of the object leave the spin axis unchanged.
 */
using UnityEngine;

public class RotateSprite : MonoBehaviour {

    public enum Axis
    {
        forward,
        right,
        up
    };

    public Axis axis;
    private Vector3 realAxis;
    public float direction = 5;

    private Rigidbody rigidBody;

    private static float speedControl = 0.02f;

    // Use this for initialization
    void Awake()
    {
        if (axis == Axis.forward)
        {
            realAxis = transform.forward;
        }
        if (axis == Axis.right)
        {
            realAxis = transform.right;
        }
        if (axis == Axis.up)
        {
            realAxis = transform.up;
        }
    }

    public void Spin()
    {
        rigidBody = GetComponent<Rigidbody>();
        // Rigidbody angular velocity is in radians per second, so the default direction of 5 gives
        // 5 × 0.02 = 0.1.
        rigidBody.angularVelocity = realAxis * direction * speedControl;
    }

    public void StopSpin()
    {
        rigidBody = GetComponent<Rigidbody>();
        rigidBody.angularVelocity = realAxis * 0;
    }
}
