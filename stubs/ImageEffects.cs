// Stands in for the engine's standard-assets image effects: camera effects that keep their
// settings and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfField : MonoBehaviour
    {
        public float aperture = 0.5f;
    }

    public class ColorCorrectionCurves : MonoBehaviour
    {
        public float saturation = 1f;
    }
}
