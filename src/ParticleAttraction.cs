using UnityEngine;

/// <summary>
/// Sits beside a particle system and pulls its particles toward a target (the power meter, for
/// cleared lines); disabled, it leaves them alone.
/// </summary>
public class ParticleAttraction : MonoBehaviour
{
    public Transform Target;

    public void SetTarget(Transform target)
    {
        Target = target;
    }
}
