// Stand-in for Unity (not the engine): the frame loop a host drives, scenes built in code,
// script messages, coroutines, time, input and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What a Unity player does for the scripts: the host registers a builder per scene,
    /// loads a scene and runs frames, giving the mouse input of each frame.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step here, where Unity's frame time varies
        /// with the device; with fixedDeltaTime also 0.02 and timeScale 1, each Step runs one
        /// FixedUpdate.
        /// </summary>
        public const float FrameStep = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static int building;
        static Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static int pendingLevel = -1;
        static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static float fixedAccumulator;
        static bool mouseHeld;
        public static bool quitRequested;
        /// <summary>Whether the log is also written to the console.</summary>
        public static bool echoLog = true;
        /// <summary>Every message the game logged, and every exception a script threw.</summary>
        public static List<string> log = new List<string>();
        public static List<Exception> errors = new List<Exception>();
        /// <summary>Called with the build index once a loaded scene has woken.</summary>
        public static Action<int> sceneLoaded;

        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        /// <summary>Forgets every object, scene and setting: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear(); sceneLoaded = null; sceneBuilders.Clear(); pendingDestroys.Clear(); coroutines.Clear(); invokes.Clear();
            log.Clear(); errors.Clear();
            building = 0; pendingLevel = -1; fixedAccumulator = 0; mouseHeld = false; quitRequested = false;
            Time.Reset(); Input.Reset(); Screen.Reset(); Application.loadedLevel = 0;
            Physics.contacts.Clear();
        }

        public static void RegisterScene(int buildIndex, Action builder) { sceneBuilders[buildIndex] = builder; }

        /// <summary>Objects created inside build wake together once it returns, as a loaded scene does.</summary>
        public static void Build(Action builder)
        {
            List<GameObject> before = new List<GameObject>(objects);
            building++;
            try { builder(); }
            finally { building--; }
            if (building > 0) return;
            foreach (GameObject go in objects.ToArray())
                if (!before.Contains(go) && go.InScene && go.transform.parent == null && go.activeInHierarchy) Wake(go);
        }

        /// <summary>Keeps an object out of the scene as a prefab: no messages, not found, copied by Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go) { go.prefab = true; return go; }

        /// <summary>Loads a scene at once, as the player does at its start.</summary>
        public static void LoadScene(int buildIndex) { pendingLevel = buildIndex; SwitchScene(); }
        internal static void LoadPending(int buildIndex) { pendingLevel = buildIndex; }

        public static void SetMouse(Vector3 screenPosition, bool held)
        {
            Input.mousePosition = screenPosition;
            Input.buttonDown = held && !mouseHeld;
            Input.button = held;
            mouseHeld = held;
        }

        /// <summary>One tap: pressed for one frame at the point, then released.</summary>
        public static void Tap(Vector3 screenPosition)
        {
            SetMouse(screenPosition, true);
            Step();
            SetMouse(screenPosition, false);
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameStep - 0.001f);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            Time.Advance(FrameStep);
            ForEachBehaviour(c => { if (!c.started) { c.started = true; Send(c, "Start", null); } });
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEachBehaviour(c => { if (c.started) Send(c, "FixedUpdate", null); });
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            ForEachBehaviour(c => { if (c.started) Send(c, "Update", null); });
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) c.EngineUpdate();
            TickCoroutines();
            foreach (Invocation inv in invokes.ToArray())
            {
                if (Time.time < inv.at) continue;
                invokes.Remove(inv);
                if (inv.owner) Send(inv.owner, inv.method, null);
            }
            ForEachBehaviour(c => { if (c.started) Send(c, "LateUpdate", null); });
            Input.buttonDown = false;
            foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
                if (Time.time >= d.Value) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
            SwitchScene();
        }

        static void SwitchScene()
        {
            if (pendingLevel < 0) return;
            int level = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject go in objects.ToArray())
                if (go.InScene && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            Application.loadedLevel = level;
            Action builder;
            if (!sceneBuilders.TryGetValue(level, out builder)) throw new InvalidOperationException("No scene registered for build index " + level);
            Build(builder);
            if (sceneLoaded != null) sceneLoaded(level);
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray()) if (go.InScene) yield return go;
        }

        static void ForEachBehaviour(Action<Behaviour> action)
        {
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.destroyed && b.awoken && b.enabledFlag && go.activeInHierarchy) action(b);
                }
            }
        }

        // Awake (first time) and OnEnable for an object that became active in the scene, children too.
        internal static void Wake(GameObject go)
        {
            if (building > 0 || !go.InScene || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) WakeComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void WakeComponent(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake", null); }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabledFlag && !b.destroyed && b.go.activeInHierarchy) b.SendEnabled(true);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) Sleep(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken) b.SendEnabled(false);
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null) StopCoroutines(m);
            }
        }

        static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Sends a script message; like the player, an exception is logged and play goes on.</summary>
        public static void Send(Component c, string message, object argument)
        {
            if (!(c is MonoBehaviour) || c.destroyed) return;
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { argument } : null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null) StartCoroutine((MonoBehaviour)c, routine);
            }
            catch (TargetInvocationException e)
            {
                errors.Add(e.InnerException);
                Debug.LogError(e.InnerException.GetType().Name + " in " + c.GetType().Name + "." + message + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
        }

        internal static void SendToObject(GameObject go, string message, object argument)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken) Send(b, message, argument);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        static void TickCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (co.Waiting()) continue;
                Advance(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        // Runs the coroutine to its next yield; nested enumerators run inside it.
        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    errors.Add(e);
                    Debug.LogError(e.GetType().Name + " in coroutine of " + co.owner.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                    co.done = true;
                    return;
                }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                co.wait = y;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null) co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null)) return;
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                bool wasActive = go.activeInHierarchy && go.InScene;
                if (wasActive) Sleep(go);
                DestroyTree(go);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken) b.SendEnabled(false);
                if (c.awoken) Send(c, "OnDestroy", null);
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null) StopCoroutines(m);
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken) Send(c, "OnDestroy", null);
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null) StopCoroutines(m);
            }
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        // Copies an object with its children and components, references inside it pointing at the copy.
        internal static Object Instantiate(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<Component> copies = new List<Component>();
            GameObject copy = CloneTree(source, map, copies, null);
            copy.name = source.name + "(Clone)";
            for (int i = 0; i < copies.Count; i += 2) CopyFields(map, copies[i], copies[i + 1]);
            if (place != null) place(copy.transform);
            if (building == 0) Wake(copy);
            return original is GameObject ? (Object)copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> copies, Transform parent)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.tag = src.tag; dst.active = src.active;
            if (src.transform is RectTransform) dst.UseRectTransform();
            Transform t = dst.transform;
            t.localPos = src.transform.localPos; t.localRot = src.transform.localRot; t.localScl = src.transform.localScl;
            if (src.transform is RectTransform) ((RectTransform)t).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            map[src] = dst; map[src.transform] = t;
            for (int i = 1; i < src.components.Count; i++)
            {
                Component sc = src.components[i];
                Component dc = (Component)Activator.CreateInstance(sc.GetType(), true);
                dc.go = dst;
                dst.components.Add(dc);
                map[sc] = dc;
                copies.Add(sc);
                copies.Add(dc);
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, map, copies, t);
            return dst;
        }

        static void CopyFields(Dictionary<object, object> map, Component src, Component dst)
        {
            if (src is MonoBehaviour) ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag;
            Assembly engine = typeof(Object).Assembly;
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public fields without NonSerialized are copied from script classes
                    // here, so a private field marked SerializeField keeps its default in the
                    // copy, whereas Unity's Instantiate copies it too.
                    bool serialized = t.Assembly == engine || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false));
                    if (serialized) f.SetValue(dst, MapValue(f.GetValue(src), map));
                }
            }
        }

        static object MapValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            Events.UnityEvent unityEvent = value as Events.UnityEvent;
            if (unityEvent != null) return unityEvent.Copy(call => MapListener(call, map));
            // Any other reference value, such as an instance of a plain serializable class, is
            // shared by original and copy here, while Unity's Instantiate gives the copy its own
            // instance.
            return value;
        }

        // A listener on an object inside the copied tree, or one capturing such an object, acts
        // on the copy, as the listeners a scene file saves do.
        static Delegate MapListener(Delegate call, Dictionary<object, object> map)
        {
            object target = call.Target, mapped;
            if (target == null) return call;
            if (target is Object) mapped = MapValue(target, map);
            else
            {
                mapped = target.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
                bool captured = false;
                foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = f.GetValue(target), copy;
                    if (value is Object && map.TryGetValue(value, out copy)) { f.SetValue(mapped, copy); captured = true; }
                }
                if (!captured) mapped = target;
            }
            return mapped == target ? call : Delegate.CreateDelegate(call.GetType(), mapped, call.Method);
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal bool done;
        internal bool Waiting()
        {
            if (wait is WaitForSeconds) return Time.time < resumeAt;
            if (wait is Coroutine) return !((Coroutine)wait).done;
            if (wait is WWW) return !((WWW)wait).isDone;
            return false;
        }
    }

    public static class Time
    {
        static float scaledTime, unscaled, scale = 1f, delta;
        static int frames;
        internal static bool inFixedStep;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale { get { return scale; } set { scale = value; } }
        public static float time { get { return scaledTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }
        public static float unscaledTime { get { return unscaled; } }
        /// <summary>
        /// Real time here is the sum of frame steps, so it only moves when Step runs, unlike
        /// Unity's wall-clock value.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaled; } }
        public static int renderedFrameCount { get { return frames; } }
        internal static void Advance(float step)
        {
            unscaled += step;
            delta = step * scale;
            scaledTime += delta;
            frames++;
        }
        internal static void Reset() { scaledTime = 0; unscaled = 0; scale = 1f; delta = 0; frames = 0; }
    }

    public static class Input
    {
        internal static bool buttonDown, button;
        public static Vector3 mousePosition;
        /// <summary>
        /// Only mouse button 0 can ever read as pressed here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int b) { return b == 0 && buttonDown; }
        public static bool GetMouseButton(int b) { return b == 0 && button; }
        internal static void Reset() { buttonDown = button = false; mousePosition = Vector3.zero; }
    }

    public static class Application
    {
        public static int loadedLevel;
        /// <summary>
        /// Always true here, while Unity returns false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>A setting: the host points it at a folder of its choosing.</summary>
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in");
        public static void LoadLevel(int index) { Engine.LoadPending(index); }
        /// <summary>
        /// Only a flag is set and frames go on running; the host decides when to stop, where Unity
        /// closes the player.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(Convert.ToString(message)); }
        public static void LogError(object message) { Write("Error: " + message); }
        static void Write(string line) { Engine.log.Add(line); if (Engine.echoLog) Console.WriteLine(line); }
        /// <summary>
        /// Draws nothing here; Unity shows the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        public static int width, height;
        /// <summary>The device's own screen size; a setting of the host.</summary>
        public static Resolution currentResolution;
        /// <summary>
        /// The fullscreen flag is ignored here, while Unity also switches fullscreen mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
        /// <summary>
        /// Width, height and currentResolution start at 1280 by 720 here whatever the device, where
        /// Unity reports the real display.
        /// </summary>
        internal static void Reset() { width = 1280; height = 720; currentResolution = new Resolution { width = 1280, height = 720 }; }
        static Screen() { Reset(); }
    }
}
