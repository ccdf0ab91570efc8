// Plain stand-in for the game engine's object model: objects, game objects, components, behaviours
// and transforms, with the life cycle the engine drives. Draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed;
        string name_;
        public HideFlags hideFlags;

        public virtual string name
        {
            get { return name_; }
            set { name_ = value; }
        }

        /// <summary>
        /// The ID here is the runtime identity hash, which need not differ between two live
        /// objects, unlike Unity, where each live object has its own ID.
        /// </summary>
        public int GetInstanceID() { return RuntimeHelpers.GetHashCode(this); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other)
        {
            if (other == null)
                return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null)
                return;
            if (t > 0f)
                Engine.DestroyLater(obj, Time.time + t);
            else
                Engine.DestroyAtEndOfFrame(obj);
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        /// <summary>
        /// A child object here moves its whole root into the kept scene, unlike Unity, which warns
        /// that this works only on root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.scene_ = Engine.DontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Engine.Clone(original, go => go.transform.SetParent(parent, worldPositionStays));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, go => { go.transform.position = position; go.transform.rotation = rotation; });
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, go =>
            {
                go.transform.SetParent(parent, false);
                go.transform.position = position;
                go.transform.rotation = rotation;
            });
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene.Data scene_;
        bool activeSelf_ = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene_ = Engine.NewObjectScene;
            Engine.Register(this);
            Engine.AddComponent(this, typeof(Transform));
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Scene scene { get { return new Scene(transform.root.gameObject.scene_); } }
        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy
        {
            get { return activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf_)
                return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (was != activeInHierarchy)
                Engine.ActiveChanged(this, value);
        }

        /// <summary>
        /// Only the strings are compared here; Unity also reports a tag that is not defined in the
        /// project.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Engine.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>
        /// Inactive objects are searched here too, unlike Unity, whose overload without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        /// <summary>
        /// A message with no receiving method is silently ignored here, whereas Unity by default
        /// logs an error for it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null)
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.LiveObjects().Where(g => g.transform.parent == null && g.activeSelf))
            {
                if (root.name == name)
                    return root;
                string[] path = name.Split('/');
                if (path.Length > 1 && root.name == path[0])
                {
                    Transform t = root.transform.Find(string.Join("/", path.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
            }
            return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy && !name.Contains("/"));
        }

        /// <summary>
        /// An undefined tag just gives null here, unlike Unity, which throws a UnityException for
        /// it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject gameObject_;

        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_.transform; } }

        public string tag
        {
            get { return gameObject_.tag; }
            set { gameObject_.tag = value; }
        }

        public override string name
        {
            get { return gameObject_.name; }
            set { gameObject_.name = value; }
        }

        public bool CompareTag(string t) { return gameObject_.tag == t; }
        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject_.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return gameObject_.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject_.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value)
                    return;
                enabled_ = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return enabled_ && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value); }
        }

        public Transform root { get { return parent_ == null ? this : parent_.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent_ == null ? Vector3.one : parent_.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (wasActive != gameObject.activeInHierarchy)
                Engine.ActiveChanged(gameObject, !wasActive);
        }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
            set
            {
                // The engine takes a zero quaternion (new Quaternion()) as no turn.
                if (value.x == 0f && value.y == 0f && value.z == 0f && value.w == 0f)
                    value = Quaternion.identity;
                localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void Translate(Vector3 t) { position += rotation * t; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        /// <summary>
        /// A root object always reports 0 here, and SetAsFirstSibling leaves it in place; in Unity,
        /// roots have an order within their scene that both of these read and change.
        /// </summary>
        public int GetSiblingIndex() { return parent_ == null ? 0 : parent_.children.IndexOf(this); }

        public void SetAsFirstSibling()
        {
            parent_?.children.Remove(this);
            parent_?.children.Insert(0, this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator routine;
        internal object waitingOn;
        internal int waitFrame;
        internal float resumeAt;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their arguments here; in Unity they keep them in public fields, such
    /// as min and max on RangeAttribute.
    /// </summary>
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : Attribute { }
    public class MultilineAttribute : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class DefaultExecutionOrder : Attribute
    {
        public int order;
        public DefaultExecutionOrder(int order) { this.order = order; }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType;
        public RuntimeInitializeOnLoadMethodAttribute() { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
}
