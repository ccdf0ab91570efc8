// Plain stand-in for the game engine's runtime services: scenes, resources, time, input fed by the
// start program, the application, the log, the screen and the JSON utility.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal class Data
        {
            public readonly string name;
            public bool isLoaded;
            public Data(string name) { this.name = name; }
            public IEnumerable<GameObject> Roots() { return Engine.Roots(this); }
        }

        readonly Data data;
        internal Scene(Data data) { this.data = data; }

        public string name { get { return data?.name; } }
        /// <summary>
        /// The path is built from the name alone; Unity gives the scene asset's real path.
        /// </summary>
        public string path { get { return data == null ? "" : "Assets/Scenes/" + data.name + ".unity"; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public bool IsValid() { return data != null; }
        public GameObject[] GetRootGameObjects() { return data.Roots().ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void OnLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.QueueSceneOp(() => Engine.Load(sceneName, mode));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.QueueSceneOp(() =>
            {
                Scene.Data s = Engine.Loaded.FirstOrDefault(d => d.name == sceneName);
                if (s != null)
                    Engine.Unload(s);
                op.isDone = true;
            });
            return op;
        }

        public static Scene GetActiveScene() { return new Scene(Engine.Active); }
        public static Scene GetSceneByName(string name) { return new Scene(Engine.Loaded.FirstOrDefault(d => d.name == name)); }
        public static Scene GetSceneByPath(string path) { return new Scene(Engine.Loaded.FirstOrDefault(d => new Scene(d).path == path)); }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Engine.LoadResource(path) as T; }

        /// <summary>Every object, inactive ones included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.AllObjects().Where(g => !g.destroyed).SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
        }
    }

    public static class Time
    {
        public static float time, deltaTime, unscaledTime, unscaledDeltaTime, realtimeSinceStartup;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
            unscaledTime += step;
            realtimeSinceStartup += step;
            // fixedDeltaTime follows each step here; in Unity it is a setting that frame steps do
            // not change.
            fixedDeltaTime = step;
        }
    }

    public enum KeyCode { None, A, C, I, L, O, P, T, U, Y, Alpha1, Alpha2, LeftShift, Space, Return, Escape }

    /// <summary>Input as the start program feeds it: held buttons and keys, axes, and presses for this frame.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> pressed = new HashSet<string>();
        public static string[] JoystickNames = new string[0];

        /// <summary>Presses (or releases) a button or key by its Input Manager name or KeyCode name.</summary>
        public static void SetButton(string name, bool down)
        {
            if (down && held.Add(name))
                pressed.Add(name);
            if (!down)
                held.Remove(name);
        }

        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void EndFrame() { pressed.Clear(); }

        /// <summary>
        /// There is no smoothing here, so a held button reads 1 at once; Unity's GetAxis eases
        /// input buttons by the axis's sensitivity and gravity settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float v) ? v : held.Contains(axisName) ? 1f : 0f;
        }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key.ToString()); }
        public static bool anyKey { get { return held.Count > 0; } }
        public static string[] GetJoystickNames() { return JoystickNames; }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, WebGLPlayer }

    public static class Application
    {
        public static bool isPlaying = true;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static void Quit() { Engine.Quitting = true; }
        public static void ExternalCall(string functionName, params object[] args) { }
    }

    public static class Debug
    {
        public static int ErrorCount;
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }

        public static void LogError(object message)
        {
            ErrorCount++;
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception e) { LogError(e); }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    /// <summary>A screen that keeps what is set on it.</summary>
    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        /// <summary>The display's modes: those of a common 1920x1080 monitor.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                int[] modes = { 800, 600, 1024, 768, 1280, 720, 1280, 800, 1280, 1024, 1366, 768, 1600, 900, 1680, 1050, 1920, 1080 };
                Resolution[] list = new Resolution[modes.Length / 2];
                for (int i = 0; i < list.Length; i++)
                    list[i] = new Resolution { width = modes[2 * i], height = modes[2 * i + 1], refreshRate = 60 };
                return list;
            }
        }
    }

    /// <summary>Writes and reads the public and [SerializeField] fields of [Serializable] types.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return Write(obj).ToJsonString(); }

        public static T FromJson<T>(string json) { return (T)Read(JsonNode.Parse(json), typeof(T)); }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))));
        }

        static JsonNode Write(object v)
        {
            if (v == null)
                return null;
            Type t = v.GetType();
            if (v is string s)
                return JsonValue.Create(s);
            if (t.IsEnum)
                return JsonValue.Create(Convert.ToInt32(v));
            if (v is bool b)
                return JsonValue.Create(b);
            if (t.IsPrimitive)
                return JsonValue.Create(Convert.ToDouble(v));
            if (v is System.Collections.IEnumerable list)
            {
                JsonArray a = new JsonArray();
                foreach (object item in list)
                    a.Add(Write(item));
                return a;
            }
            JsonObject o = new JsonObject();
            foreach (FieldInfo f in Fields(t))
                o[f.Name] = Write(f.GetValue(v));
            return o;
        }

        static object Read(JsonNode n, Type t)
        {
            if (n == null)
                return null;
            if (t == typeof(string))
                return n.GetValue<string>();
            if (t.IsEnum)
                return Enum.ToObject(t, n.GetValue<int>());
            if (t == typeof(bool))
                return n.GetValue<bool>();
            if (t.IsPrimitive)
                return Convert.ChangeType(n.GetValue<double>(), t);
            if (t.IsArray)
            {
                JsonArray a = n.AsArray();
                Array r = Array.CreateInstance(t.GetElementType(), a.Count);
                for (int i = 0; i < a.Count; i++)
                    r.SetValue(Read(a[i], t.GetElementType()), i);
                return r;
            }
            if (typeof(System.Collections.IList).IsAssignableFrom(t))
            {
                System.Collections.IList r = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (JsonNode item in n.AsArray())
                    r.Add(Read(item, t.GetGenericArguments()[0]));
                return r;
            }
            object obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            JsonObject o = n.AsObject();
            foreach (FieldInfo f in Fields(t))
                if (o.ContainsKey(f.Name))
                    f.SetValue(obj, Read(o[f.Name], f.FieldType));
            return obj;
        }
    }
}
