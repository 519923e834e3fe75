// Stand-in for the Unity engine (UnityEngine.dll): the frame loop that the host (the example,
// the tests) drives one frame at a time, with that frame's input, plus Input, Time, Screen,
// Application, PlayerPrefs, Resources and level loading. Nothing renders here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// One frame's input: keys named are held during the frame and released at its end.
    /// </summary>
    public class FrameInput
    {
        public List<KeyCode> Keys = new List<KeyCode>();
        public List<string> Buttons = new List<string>();
        public float MouseX, MouseY;
    }

    /// <summary>
    /// The host's side of the engine.
    /// </summary>
    public static class Engine
    {
        internal static readonly object Sync = new object();
        internal static List<Object> AllObjects = new List<Object>();
        static List<Object> toDestroy = new List<Object>();
        static List<Invocation> invokes = new List<Invocation>();
        static string pendingLevel;
        static bool inFrame;
        internal static FrameInput input = new FrameInput();

        /// <summary>
        /// Called with the level's name once a level is loaded and the old scene's objects are
        /// gone; the host builds the new level's objects here.
        /// </summary>
        public static Action<string> LevelLoaded;
        /// <summary>
        /// The GUI labels drawn in the last frame.
        /// </summary>
        public static List<string> Labels = new List<string>();

        class Invocation { public MonoBehaviour Target; public string Method; public float Time; public int Frame; }

        public static void Frame(params KeyCode[] keys) { Frame(new FrameInput { Keys = keys.ToList() }); }

        /// <summary>
        /// Runs due invokes, then Start (once) and Update on each enabled script of an active
        /// object, then OnGUI; then destroys what was destroyed and loads a level asked for.
        /// An exception in a script is logged and the frame goes on.
        /// </summary>
        public static void Frame(FrameInput frameInput)
        {
            input = frameInput ?? new FrameInput();
            inFrame = true;
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Labels = new List<string>();
            try
            {
                Invocation[] due;
                lock (Sync)
                {
                    due = invokes.Where(i => i.Frame < Time.frameCount && i.Time <= Time.time).ToArray();
                    invokes.RemoveAll(due.Contains);
                }
                foreach (Invocation i in due)
                    if (i.Target) Call(i.Target, i.Method, true);

                foreach (MonoBehaviour mb in Scripts())
                {
                    if (!mb || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    // Start runs just before the same script's first Update, so in one frame a
                    // script's Update can come before another script's Start. In Unity, every
                    // pending Start of that frame runs before any Update.
                    if (!mb.started)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
                    Call(mb, "Update");
                }
                foreach (MonoBehaviour mb in Scripts())
                    if (mb && mb.enabled && mb.gameObject.activeInHierarchy && mb.started) Call(mb, "OnGUI");
            }
            finally
            {
                inFrame = false;
                EndOfFrame();
                input = new FrameInput();
            }
        }

        static MonoBehaviour[] Scripts()
        {
            lock (Sync) return AllObjects.OfType<MonoBehaviour>().Where(m => !m.destroyed && IsActive(m)).ToArray();
        }

        static void EndOfFrame()
        {
            Object[] list;
            lock (Sync)
            {
                list = toDestroy.ToArray();
                toDestroy.Clear();
            }
            foreach (Object o in list) DestroyNow(o);
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevelNow(level);
            }
        }

        /// <summary>
        /// Switches the level: removes every object but those kept with DontDestroyOnLoad, then
        /// lets the host build the level. Asked for during a frame, it happens at the frame's end.
        /// </summary>
        public static void LoadLevel(string name)
        {
            if (inFrame) pendingLevel = name;
            else LoadLevelNow(name);
        }

        static void LoadLevelNow(string name)
        {
            GameObject[] roots;
            lock (Sync) roots = AllObjects.OfType<GameObject>().Where(g => !g.destroyed && g.transform.parent == null && !g.keep).ToArray();
            foreach (GameObject g in roots) DestroyNow(g);
            Application.loadedLevelName = name;
            LevelLoaded?.Invoke(name);
        }

        internal static void Destroy(Object obj)
        {
            if (!inFrame) { DestroyNow(obj); return; }
            lock (Sync) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            lock (Sync)
            {
                if (obj.destroyed) return;
                GameObject go = obj as GameObject;
                if (go != null)
                {
                    foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                    foreach (Component c in go.components.ToArray()) Forget(c);
                    if (go.transform.m_parent != null) go.transform.m_parent.children.Remove(go.transform);
                    Forget(go);
                }
                else if (obj is Transform)
                    DestroyNow(((Transform)obj).gameObject);
                else
                {
                    Component c = obj as Component;
                    if (c != null) c.gameObject.components.Remove(c);
                    Forget(obj);
                }
            }
        }

        static void Forget(Object o)
        {
            o.destroyed = true;
            AllObjects.Remove(o);
        }

        internal static bool IsActive(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            return go == null || go.activeInHierarchy;
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay)
        {
            lock (Sync) invokes.Add(new Invocation { Target = target, Method = method, Time = Time.time + delay, Frame = Time.frameCount });
        }

        static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>
        /// Calls a script's method by name, public or not; an exception in it is logged.
        /// </summary>
        internal static bool Call(Component target, string method, bool logMissing = false)
        {
            MethodInfo m = FindMethod(target.GetType(), method, 0);
            if (m == null)
            {
                if (logMissing) Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return false;
            }
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Send(GameObject[] objects, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in objects)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = FindMethod(mb.GetType(), method, 1) ?? FindMethod(mb.GetType(), method, 0);
                    if (m == null) continue;
                    received = true;
                    try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.active = src.active;
            go.transform.CopyLocal(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)FormatterServices.GetUninitializedObject(c.GetType());
                copy.Register();
                copy.Attach(go);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.m_parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        /// <summary>
        /// Copies a component's fields; objects and arrays of objects inside the copied hierarchy
        /// are pointed at their copies.
        /// </summary>
        internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            // Every instance field up to Component is copied, private or not, whereas Unity's
            // Instantiate copies only the fields it serializes.
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    Object o = v as Object;
                    Array arr = v as Array;
                    if (!ReferenceEquals(o, null) && map.ContainsKey(o)) v = map[o];
                    else if (arr != null)
                    {
                        Array copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            Object e = copy.GetValue(i) as Object;
                            if (!ReferenceEquals(e, null) && map.ContainsKey(e)) copy.SetValue(map[e], i);
                        }
                        v = copy;
                    }
                    f.SetValue(to, v);
                }
            ((Component)to).started = false;
            ((Component)to).AfterClone();
        }
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// This value is fixed here, so each Frame call moves time on by exactly 1/30 second; in
        /// Unity, deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime = 1 / 30f;
        public static int frameCount;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Engine.input.Keys.Contains(key); }
        /// <summary>
        /// This returns true in every frame that holds the key, the same as GetKey, whereas Unity's
        /// GetKeyUp is true only in the frame the key is let go.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return Engine.input.Keys.Contains(key); }
        public static bool GetButtonDown(string buttonName) { return Engine.input.Buttons.Contains(buttonName); }
        /// <summary>
        /// Horizontal follows A/D and the arrows, Vertical W/S and the arrows, "Mouse X" and
        /// "Mouse Y" the frame's mouse movement.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // The value jumps straight to -1, 0 or 1 here (D and A held together give 0);
                // Unity smooths keyboard axes towards that value over several frames.
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return Engine.input.MouseX;
                case "Mouse Y": return Engine.input.MouseY;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
        static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1 : 0; }
    }

    /// <summary>
    /// The members' numbers here are their places in this list and differ from Unity's KeyCode
    /// values, so a key stored as a number does not match between the two.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, Mouse0, Mouse1
    }

    public static class Application
    {
        public static string dataPath { get; set; } = "";
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath { get; set; } = "";
        public static string loadedLevelName { get; set; } = "";
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }

        /// <summary>
        /// Writes a blank PNG of the screen's size there: nothing renders here.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, ImageConversion.EncodeToPNG(new Texture2D(Screen.width, Screen.height)));
        }
    }

    /// <summary>
    /// Kept in memory for the host's run.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static float GetFloat(string key, float defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
    }

    public static class Resources
    {
        /// <summary>
        /// Every object, active or not.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            lock (Engine.Sync) return Engine.AllObjects.Where(o => !o.destroyed && type.IsInstanceOfType(o)).ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadLevel(sceneName); }
    }
}
