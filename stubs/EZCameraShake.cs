// Stands in for the EZ Camera Shake library: shakers found by their object's name; a shake is
// only counted, nothing moves.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        public float Magnitude, Roughness, FadeInDuration, FadeOutDuration;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            FadeInDuration = fadeInTime;
            FadeOutDuration = fadeOutTime;
        }
    }

    public static class CameraShakePresets
    {
        public static CameraShakeInstance Place { get { return new CameraShakeInstance(1f, 4f, 0f, 0.3f); } }
        public static CameraShakeInstance Destroy { get { return new CameraShakeInstance(3f, 6f, 0f, 0.5f); } }
        public static CameraShakeInstance Target { get { return new CameraShakeInstance(1.5f, 5f, 0f, 0.4f); } }
    }

    public class CameraShaker : MonoBehaviour
    {
        static readonly Dictionary<string, CameraShaker> instances = new Dictionary<string, CameraShaker>();
        public static CameraShaker Instance;

        public int ShakeCount;

        void Awake()
        {
            Instance = this;
            instances[gameObject.name] = this;
        }

        void OnDestroy()
        {
            if (instances.TryGetValue(gameObject.name, out CameraShaker c) && c == this)
                instances.Remove(gameObject.name);
        }

        /// <summary>The shaker on the object of that name, or null (logged) if there is none.</summary>
        public static CameraShaker GetInstance(string name)
        {
            if (instances.TryGetValue(name, out CameraShaker c))
                return c;
            Debug.LogError("CameraShake " + name + " not found!");
            return null;
        }

        public CameraShakeInstance Shake(CameraShakeInstance shake)
        {
            ShakeCount++;
            return shake;
        }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            return Shake(new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime));
        }
    }
}
