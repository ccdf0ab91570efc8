/*
 * Makes local scale equal on all three axes by copying the one axis that differs from the other
 * two; in play mode this happens once, at Start.
 */
using UnityEngine;

namespace Utility
{
    public class ForceUniformScale : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            NormalizeScale();
        }
        
        // Update is called once per frame
        void Update()
        {
            if (!Application.isPlaying)
            {
                NormalizeScale();
            }
        }

        public void NormalizeScale()
        {
            Vector3 scale = transform.localScale;
            // (2,1,1) becomes (2,2,2) and (1,1,4) becomes (4,4,4); when all three differ, no
            // branch matches and the scale is written back unchanged.
            if (scale.x == scale.y && scale.y == scale.z)
                return;
            else if (scale.y == scale.z && scale.x != scale.y)
                scale.Set(scale.x, scale.x, scale.x);
            else if (scale.x == scale.z && scale.y != scale.x)
                scale.Set(scale.y, scale.y, scale.y);
            else if (scale.x == scale.y && scale.z != scale.x)
                scale.Set(scale.z, scale.z, scale.z);
            transform.localScale = scale;
        }
    }
}
