/*
 * Spins the object each frame by Velocity degrees per second around each Euler axis.
 */
using UnityEngine;

public class RotateConstant : MonoBehaviour
{
	public Vector3 Velocity = new Vector3(0f, 30f, 0f);

	void Update ()
	{
		Vector3 angle = transform.rotation.eulerAngles;
        angle += Velocity * Time.deltaTime;

        transform.rotation = Quaternion.Euler(angle);
    }
}
