// Plain stand-ins for the game engine's rendering, audio, animation, physics and UI types: they keep
// the values set on them so that code can read them back, and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public bool Create() { return true; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            values = new Dictionary<string, object>(source.values);
        }

        public void SetColor(string name, Color value) { values[name] = value; }
        public Color GetColor(string name) { return values.TryGetValue(name, out object v) ? (Color)v : Color.white; }
        public void SetFloat(string name, float value) { values[name] = value; }
        public float GetFloat(string name) { return values.TryGetValue(name, out object v) ? (float)v : 0f; }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public void SetInt(string name, int value) { values[name] = (float)value; }
        public bool SetPass(int pass) { return true; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;

        /// <summary>
        /// Both properties share one instance here; Unity's material getter copies the shared
        /// material for this renderer on first use.
        /// </summary>
        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float depth;
        public CameraClearFlags clearFlags;
        public int cullingMask;
        public bool orthographic;
        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
        public RenderTexture targetTexture;
        public void Render() { }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        /// <summary>
        /// The force is added straight to velocity, ignoring mass and time step, unlike Unity's
        /// physics.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public void AddForce(Vector2 force) { velocity += force; }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor
            {
                get { return system.startColor_; }
                set { system.startColor_ = value; }
            }
        }

        Color startColor_ = Color.white;
        bool playing;
        public MainModule main { get { return new MainModule { system = this }; } }
        public Color startColor
        {
            get { return startColor_; }
            set { startColor_ = value; }
        }
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Play(bool withChildren) { playing = true; }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        internal string stateName;
        public bool IsName(string name) { return stateName == name; }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> Triggers = new List<string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        string state = "";

        public void SetTrigger(string name) { Triggers.Add(name); }
        public void ResetTrigger(string name) { Triggers.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { state = stateName; }
        /// <summary>
        /// The state set by the last Play call is always reported at normalized time 1, the end of
        /// its first loop; Unity reports the state's real progress.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { stateName = state, normalizedTime = 1f }; }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public bool isPlaying;

        public AnimationState this[string name]
        {
            get
            {
                if (!states.ContainsKey(name))
                    states[name] = new AnimationState();
                return states[name];
            }
        }

        public bool Play() { return isPlaying = true; }
        public bool Play(string animation) { return isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }

    public class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationState
    {
        public float normalizedTime, speed = 1f;
        public WrapMode wrapMode;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop, mute, playOnAwake;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        /// <summary>
        /// isPlaying stays true after Play until Stop or Pause, unlike Unity, which clears it when
        /// a clip that does not loop ends.
        /// </summary>
        public bool isPlaying;
        public AudioClip LastOneShot;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { LastOneShot = clip; }
    }

    public class Canvas : Behaviour { }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    /// <summary>Immediate-mode line drawing: draws nothing.</summary>
    public static class GL
    {
        public const int LINES = 1;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, sizeDelta, offsetMin, offsetMax;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer that keeps its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> Values = new Dictionary<string, float>();
        public AudioMixerSnapshot CurrentSnapshot;

        /// <summary>
        /// This always succeeds here; Unity returns false for a name that is not an exposed
        /// parameter.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            Values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return Values.TryGetValue(name, out value); }

        /// <summary>
        /// The first snapshot is taken at once and the weights and time are ignored; Unity blends
        /// the snapshots by weight over the time given.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            CurrentSnapshot = snapshots.Length > 0 ? snapshots[0] : CurrentSnapshot;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;
        public void TransitionTo(float timeToReach) { audioMixer.CurrentSnapshot = this; }
    }
}

namespace UnityEngine.Events
{
    /// <summary>A call wired in the inspector: a method of an object, by name; a clone's points at the clone.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void RemoveListener(Action call) { listeners.Remove(call); }
        public void AddPersistentListener(Object target, string methodName) { persistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }

        public void Invoke()
        {
            foreach (PersistentCall c in persistentCalls.ToArray())
                c.target.GetType().GetMethod(c.methodName).Invoke(c.target, null);
            foreach (Action a in listeners.ToArray())
                a();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class UIBehaviour : MonoBehaviour { }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnSelect(BaseEventData eventData) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Material material;
        public Sprite sprite;
        public float fillAmount = 1f;
    }


    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable = true;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Shadow : EventSystems.UIBehaviour
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// The click is invoked even when the button is not interactable or not active; Unity's
        /// button ignores a submit in those cases.
        /// </summary>
        public void OnSubmit(EventSystems.BaseEventData eventData) { onClick.Invoke(); }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
    public enum CullMode { Off = 0, Front = 1, Back = 2 }
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
}

namespace UnityEngine.VR
{
    public static class VRSettings { }
}
