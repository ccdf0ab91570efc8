/*
 * Drifts the rotation toward a target that itself wanders each frame toward a fresh uniformly
 * random rotation; RandRate sets how fast the target wanders, VelRate how fast the object follows.
 */
using UnityEngine;

public class RotateRandom : MonoBehaviour
{
	public float RandRate = 4.0f;
	public float VelRate = 0.8f;
	
	Quaternion RandRot;
    
    void Start()
    {
    }

    void Update ()
	{
		UpdateVelocity();
		UpdateRotation();
    }
	
	void UpdateVelocity()
    {
		RandRot = Quaternion.LerpUnclamped(RandRot, Random.rotationUniform, RandRate * Time.deltaTime);
	}
	
	void UpdateRotation()
        {
		Quaternion rot = transform.rotation;
            rot = Quaternion.Lerp(rot, RandRot, VelRate * Time.deltaTime);
            
            transform.rotation = rot;
        }
}
