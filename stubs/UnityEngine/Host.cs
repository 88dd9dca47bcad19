// Stand-in for the Unity engine's player loop and event system: the part of the engine that runs
// the scripts. It sends Awake, OnEnable, Start, Update, OnDisable, OnDestroy and
// OnApplicationQuit, steps coroutines, clones objects, and delivers keys and pointer events that a
// host program (the player example) hands it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int frameCount;

        public static bool Loaded { get; private set; }
        /// <summary>The address last handed to Application.OpenURL.</summary>
        public static string LastOpenedUrl { get; internal set; }

        public static void SetPaths(string dataPath, string persistentDataPath)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
        }

        public static void Resize(int width, int height) { Screen.width = width; Screen.height = height; }

        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null).ToList();

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour b) behaviours.Add(b);
            return c;
        }

        /// <summary>Scene load: Awake and OnEnable for every active object, in creation order.</summary>
        public static void Load()
        {
            if (Loaded) return;
            Loaded = true;
            foreach (var go in objects.ToList())
                if (go.activeInHierarchy) foreach (var b in go.GetComponents<MonoBehaviour>()) Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActivityChanged(GameObject go, bool nowActive)
        {
            if (!Loaded) return;
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                if (nowActive) Wake(b);
                else
                {
                    b.coroutines.Clear();
                    if (b.awoken && b.enabled) Send(b, "OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) ActivityChanged(child.gameObject, nowActive);
        }

        /// <summary>One frame: pending Starts, every Update, then the coroutines, then destruction.</summary>
        public static void Frame(float deltaTime)
        {
            Load();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = behaviours.Where(b => !b.started && b.awoken && b.isActiveAndEnabled).ToList();
                if (pending.Count == 0) break;
                foreach (var b in pending)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Only what was active as the pass began is updated: a panel shown by an earlier
            // Update gets its first Update in the next frame.
            foreach (var b in behaviours.Where(b => b.started && b.isActiveAndEnabled).ToList())
                if (b.isActiveAndEnabled) Send(b, "Update");
            foreach (var b in behaviours.ToList())
                if (b.gameObject.activeInHierarchy) foreach (var co in b.coroutines.ToList()) co.Tick();
            FlushDestroy();
            Input.EndFrame();
            frameCount++;
        }

        public static void Quit()
        {
            foreach (var b in behaviours.ToList())
                if (b.awoken && b.gameObject.activeInHierarchy) Send(b, "OnApplicationQuit");
        }

        /// <summary>Calls a message method if the script has one; an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour b, string message)
        {
            var type = b.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try { method.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Guard(Action act)
        {
            try { act(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void QueueDestroy(Object obj) { if (!doomed.Contains(obj)) doomed.Add(obj); }

        static void FlushDestroy()
        {
            var list = doomed.ToList();
            doomed.Clear();
            foreach (var obj in list)
            {
                if (obj is GameObject go) DestroyTree(go);
                else if (obj is MonoBehaviour b)
                {
                    Send(b, "OnDestroy");
                    b.gameObject.components.Remove(b);
                    behaviours.Remove(b);
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                if (b.awoken && b.enabled && go.activeInHierarchy) Send(b, "OnDisable");
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            go.destroyed = true;
            go.transform.SetParent(null);
            objects.Remove(go);
        }

        /// <summary>
        /// Clones the hierarchy. Engine components keep their state; a script's public fields are
        /// copied and its private ones left at their defaults. References into the cloned
        /// hierarchy are pointed at the clone's own objects.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            var source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("only objects and components can be cloned here");
            var map = new Dictionary<object, object>();
            var copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyState(from, (Component)pair.Value, map);
            copy.transform.SetParent(parent);
            if (Loaded && copy.activeInHierarchy) ActivityChanged(copy, true);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = Attach(copy, c.GetType());
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static void CopyState(Component from, Component to, Dictionary<object, object> map)
        {
            object Remap(object v) => v != null && map.TryGetValue(v, out var m) ? m : v;
            if (from is RectTransform fr)
            {
                var tr = (RectTransform)to;
                tr.anchorMin = fr.anchorMin; tr.anchorMax = fr.anchorMax;
                tr.offsetMin = fr.offsetMin; tr.offsetMax = fr.offsetMax;
                tr.localPosition = fr.localPosition; tr.localScale = fr.localScale;
                return;
            }
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            if (!engine)
            {
                foreach (var f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    f.SetValue(to, Remap(f.GetValue(from)));
                return;
            }
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(from);
                    if (v is Events.UnityEventBase) v = Activator.CreateInstance(f.FieldType);
                    else if (v is System.Collections.IList list && !(v is Array)) v = Activator.CreateInstance(f.FieldType, list);
                    f.SetValue(to, Remap(v));
                }
        }

        // ---- input ----

        public static void KeyDown(KeyCode key) => Input.Press(key);
        public static void KeyUp(KeyCode key) => Input.Release(key);
        public static void MoveMouse(Vector2 position) => Input.mousePosition = position;
        public static void Scroll(float delta) => Input.mouseScrollDelta = new Vector2(0, delta);

        /// <summary>The object's rectangle on the screen, from its anchors and offsets up to the screen.</summary>
        public static Rect ScreenRect(Transform t)
        {
            var parent = t.parent == null ? new Rect(0, 0, Screen.width, Screen.height) : ScreenRect(t.parent);
            var r = t as RectTransform;
            float x0 = parent.x + parent.width * r.anchorMin.x + r.offsetMin.x;
            float y0 = parent.y + parent.height * r.anchorMin.y + r.offsetMin.y;
            float x1 = parent.x + parent.width * r.anchorMax.x + r.offsetMax.x;
            float y1 = parent.y + parent.height * r.anchorMax.y + r.offsetMax.y;
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        public static Vector2 Centre(GameObject go)
        {
            var r = ScreenRect(go.transform);
            return new Vector2(r.x + r.width / 2, r.y + r.height / 2);
        }

        /// <summary>
        /// As the event system does, the event goes to the first object, from the target up through
        /// its parents, that has an active handler for it; that object is returned.
        /// </summary>
        static GameObject Execute<T>(GameObject target, Action<T> call)
        {
            for (var t = target?.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>()
                    .Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                if (!t.gameObject.activeInHierarchy) return null;
                foreach (var h in handlers) Guard(() => call(h));
                return t.gameObject;
            }
            return null;
        }

        static PointerEventData Data(Vector2 position, Vector2 delta) => new PointerEventData { position = position, delta = delta };

        /// <summary>Pressing selects the input field under the pointer, or none.</summary>
        public static GameObject PointerDown(GameObject target, Vector2 position)
        {
            Input.mousePosition = position;
            InputField.focused = target?.transform == null ? null : FindUp<InputField>(target);
            return Execute<IPointerDownHandler>(target, h => h.OnPointerDown(Data(position, Vector2.zero)));
        }

        public static GameObject PointerUp(GameObject target, Vector2 position)
        {
            Input.mousePosition = position;
            return Execute<IPointerUpHandler>(target, h => h.OnPointerUp(Data(position, Vector2.zero)));
        }

        public static GameObject Drag(GameObject target, Vector2 position, Vector2 delta)
        {
            Input.mousePosition = position;
            return Execute<IDragHandler>(target, h => h.OnDrag(Data(position, delta)));
        }

        public static GameObject PointerEnter(GameObject target, Vector2 position)
        {
            Input.mousePosition = position;
            return Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(Data(position, Vector2.zero)));
        }

        public static GameObject PointerExit(GameObject target, Vector2 position) =>
            Execute<IPointerExitHandler>(target, h => h.OnPointerExit(Data(position, Vector2.zero)));

        /// <summary>A click reaches the first button from the target upwards.</summary>
        public static GameObject Click(GameObject target)
        {
            var button = FindUp<Button>(target);
            if (button == null || !button.isActiveAndEnabled) return null;
            button.onClick.Invoke();
            return button.gameObject;
        }

        static T FindUp<T>(GameObject target) where T : Component
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error, not to the Unity console and log file.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    /// <summary>
    /// SetResolution ignores its mode argument and changes the size at once, whereas Unity applies
    /// the full-screen mode and resizes at the end of the frame. The starting 1920 by 1080 is a
    /// fixed value, not the size of a real display.
    /// </summary>
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        /// <summary>The window takes the size asked for.</summary>
        public static void SetResolution(int width, int height, FullScreenMode mode) { Screen.width = width; Screen.height = height; }
    }

    public static class Application
    {
        public static string dataPath { get; internal set; } = "";
        public static string persistentDataPath { get; internal set; } = "";
        /// <summary>
        /// Nothing here reads this value. Frames run whenever the host calls Host.Frame, whereas
        /// Unity uses it to pace the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>The engine hands the address to the system's browser; this stand-in records it.</summary>
        public static void OpenURL(string url)
        {
            Host.LastOpenedUrl = url;
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// This is a plain in-memory string. Unity reads and writes the operating system's
        /// clipboard through this property.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    /// <summary>
    /// Members here are numbered in declaration order from zero, so casting one to int gives a
    /// different number than Unity's KeyCode values.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftControl, RightControl, LeftShift, RightShift,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        internal static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        internal static void EndFrame() { down.Clear(); up.Clear(); mouseScrollDelta = Vector2.zero; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Camera.main is the first Camera ever constructed, even if it is later disabled or
        /// destroyed. Unity returns the first enabled camera tagged MainCamera.
        /// </summary>
        static Camera first;
        public float orthographicSize = 5f;
        public Camera() { if (first == null) first = this; }
        public static Camera main => first;

        /// <summary>An orthographic view: the screen's height spans twice the orthographic size.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = 2 * orthographicSize, w = h * Screen.width / Screen.height;
            // Only the camera's local position is used, with no parent, rotation or perspective.
            // Unity projects through the camera's full world transform and its projection.
            var c = transform.localPosition;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
        }
    }
}
