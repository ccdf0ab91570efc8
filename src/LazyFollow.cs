/*
 * Each frame moves this object's position, scale and rotation part of the way toward Target's,
 * giving an eased follow.
 */
using UnityEngine;

/// <summary>
/// Lazily follows a target's position, scale and rotation.
/// </summary>
public class LazyFollow : MonoBehaviour {

    public Vector2 PositionInGrid;
    public GameObject Target;
    public float SnapPercentage;
    public float ScalePercentage;
    public float RotationPercentage;

	// Update is called once per frame
	void Update () {
        PartialSnap();
	}

    private void PartialSnap()
    {
        Vector3 targetPos = Target.transform.position;
        Vector3 targetScale = Target.transform.localScale;
        Quaternion targetRot = Target.transform.rotation;

        // The fraction is the rate times the frame time. SnapPercentage 3 at 60 fps closes 5% of
        // the remaining gap each frame. Lerp clamps at 1, so a product of 1 or more snaps fully.
        float snapT = SnapPercentage * Time.deltaTime;
        gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, targetPos, snapT);

        float scaleT = ScalePercentage * Time.deltaTime;
        gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, targetScale, scaleT);

        float rotT = RotationPercentage * Time.deltaTime;
        gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, targetRot, rotT);
    }
}
