// Engine stand-in: the host side of the engine. It keeps the loaded scene, runs the frames (input, bodies,
// Start, Update, coroutines, visibility, end of frame, destroys, scene loads) and takes the start's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool building, inEndOfFrame;
        internal static string pendingLoad, loadedScene;
        internal static int frameCount;
        internal static double time;

        public static bool quit { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Destroys the loaded scene and builds the named one; its scripts wake once it is all built.</summary>
        public static void LoadScene(string name)
        {
            Unload();
            loadedScene = name;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parent == null && g.activeSelf && !g.destroyed) Changed(g, false);
            }
        }

        static void Unload()
        {
            foreach (Component c in components.ToArray())
            {
                // Unloading sends only OnDisable; Unity would also call OnDestroy on the scene's
                // scripts.
                if (c is MonoBehaviour m && m.onEnabled) Disable(m);
            }
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame()
        {
            if (quit) return;
            frameCount++;
            // Every frame lasts exactly 1/60 s times timeScale here, so at timeScale 0.5 deltaTime
            // is about 0.0083 s; Unity instead measures the real time since the last frame.
            Time.deltaTime = Time.timeScale / 60f;
            time += Time.deltaTime;
            Input.BeginFrame();
            // Bodies only move by their velocity, once per frame, with no gravity, drag,
            // collisions or fixed step, unlike Unity's 2D physics, where a body with default
            // settings also falls.
            foreach (Component c in components.ToArray())
            {
                if (c is Rigidbody2D body && !c.destroyed && c.owner.activeInHierarchy)
                {
                    c.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                }
            }
            // Only Start and Update run in the frame loop: FixedUpdate and LateUpdate, which Unity
            // also calls, are never invoked here.
            foreach (MonoBehaviour m in Scripts())
            {
                if (m.onEnabled && !m.started && !m.destroyed)
                {
                    m.started = true;
                    Run(m, "Start");
                }
            }
            foreach (MonoBehaviour m in Scripts())
            {
                if (m.onEnabled && m.started && !m.destroyed) Run(m, "Update");
            }
            Resume(false);
            Visibility();
            Resume(true);
            // Destroyed objects go only after the end-of-frame coroutines have run, so those
            // coroutines still see them; Unity removes them after the Update loop, before
            // rendering and the end of the frame.
            while (pendingDestroy.Count > 0)
            {
                GameObject g = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (!g.destroyed) DestroyNow(g);
            }
            Input.EndFrame();
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                LoadScene(name);
            }
        }

        /// <summary>Runs frames for that many seconds, stopping early once the game quits.</summary>
        public static void Wait(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds * 60); i > 0 && !quit; i--) Frame();
        }

        /// <summary>Any object of the loaded scene, active or not, by name or by a path of trailing names.</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject g in objects)
            {
                Transform t = g.transform;
                int i = names.Length - 1;
                while (i >= 0 && t != null && t.name == names[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0) return g;
            }
            return null;
        }

        public static void Touch(Vector2 world)
        {
            Input.held = true;
            Input.mousePosition = Camera.main.WorldToScreenPoint(world);
        }

        public static void Release() => Input.held = false;

        public static void PressKey(KeyCode key) => Input.pressed.Add(key);

        public static IEnumerable<KeyValuePair<string, object>> Prefs() => PlayerPrefs.values.OrderBy(p => p.Key, StringComparer.Ordinal);

        /// <summary>For tests: no scene, no saved values, nobody signed in, no input, time running, repeatable randoms.</summary>
        public static void Reset()
        {
            Unload();
            PlayerPrefs.values.Clear();
            Social.Active = new Social.NoPlatform();
            Input.held = Input.wasHeld = false;
            Input.pressed.Clear();
            Input.acceleration = Vector3.zero;
            Time.timeScale = 1;
            Random.rng = new System.Random(0);
            quit = false;
            pendingLoad = null;
        }

        internal static void LogError(string message) => Console.Error.WriteLine("error: " + message);

        static IEnumerable<MonoBehaviour> Scripts() => components.OfType<MonoBehaviour>().ToArray();

        /// <summary>Tells the scripts of g and its children that their active state in the hierarchy changed.</summary>
        internal static void Changed(GameObject g, bool before)
        {
            bool after = g.activeInHierarchy;
            if (before == after) return;
            foreach (Transform t in Tree(g.transform))
            {
                GameObject o = t.owner;
                foreach (Component c in o.components.ToArray())
                {
                    if (c is not MonoBehaviour m) continue;
                    if (after && !building && o.activeInHierarchy) Wake(m);
                    else if (!after && m.onEnabled) Disable(m);
                }
                if (!after) Stop(o);
            }
        }

        static IEnumerable<Transform> Tree(Transform t)
        {
            yield return t;
            foreach (Transform c in t.children.ToArray())
            {
                foreach (Transform d in Tree(c)) yield return d;
            }
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Run(m, "Awake");
            }
            if (m.enabled && !m.onEnabled && !m.destroyed && m.owner.activeInHierarchy) Enable(m);
        }

        internal static void Enable(MonoBehaviour m)
        {
            m.onEnabled = true;
            Run(m, "OnEnable");
        }

        internal static void Disable(MonoBehaviour m)
        {
            m.onEnabled = false;
            Run(m, "OnDisable");
        }

        static void DestroyNow(GameObject g)
        {
            Transform[] tree = Tree(g.transform).ToArray();
            foreach (Transform t in tree)
            {
                foreach (Component c in t.owner.components.ToArray())
                {
                    // Scripts get OnDisable but never OnDestroy here, whereas Unity calls
                    // OnDestroy on each destroyed script that had awoken.
                    if (c is MonoBehaviour m && m.onEnabled) Disable(m);
                }
                Stop(t.owner);
            }
            foreach (Transform t in tree)
            {
                t.owner.destroyed = true;
                foreach (Component c in t.owner.components)
                {
                    c.destroyed = true;
                    components.Remove(c);
                }
                objects.Remove(t.owner);
            }
            tree[0].Attach(null);
        }

        /// <summary>Calls a life-cycle method when the script has one; an exception is printed and the frame goes on.</summary>
        internal static void Run(MonoBehaviour m, string name)
        {
            if (Method(m.GetType(), name, null) is MethodInfo method) m.CallMethod(method, name, null);
        }

        internal static object Call(MonoBehaviour m, MethodInfo method, object value)
        {
            try
            {
                return method.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, m.GetType().Name + "." + method.Name);
                return null;
            }
        }

        static void Report(Exception e, string where)
        {
            var frame = new System.Diagnostics.StackTrace(e, true).GetFrames().FirstOrDefault(f => f.GetFileName() != null && f.GetMethod()?.DeclaringType?.Assembly != typeof(Host).Assembly);
            LogError(e.GetType().Name + ": " + e.Message + " (" + where + (frame == null ? "" : ", " + System.IO.Path.GetFileName(frame.GetFileName()) + ":" + frame.GetFileLineNumber()) + ")");
        }

        /// <summary>The script's method of that name taking the value (or nothing), public or private.</summary>
        internal static MethodInfo Method(Type type, string name, object value)
        {
            int count = value == null ? 0 : 1;
            if (methods.TryGetValue((type, name, count), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 1 && count == 1 && ps[0].ParameterType.IsInstanceOfType(value)) { found = mi; break; }
                    if (ps.Length == 0) found ??= mi;
                }
            }
            return methods[(type, name, count)] = found;
        }

        internal static Coroutine Start(MonoBehaviour m, IEnumerator routine, string name)
        {
            if (!m.owner.activeInHierarchy)
            {
                LogError("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = m, routine = routine, name = name };
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void Stop(MonoBehaviour m, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == m && which(c)) c.done = true;
            }
        }

        static void Stop(GameObject g)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner.owner, g)) c.done = true;
            }
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Report(e, c.owner.GetType().Name + " coroutine");
                return;
            }
            object wait = c.routine.Current;
            c.frame = frameCount;
            c.endOfFrame = wait is WaitForEndOfFrame;
            c.waitedInEnd = inEndOfFrame;
            c.until = wait is WaitForSeconds w ? time + w.seconds - 1e-6 : double.MinValue;
        }

        static void Resume(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.endOfFrame != endOfFrame) continue;
                bool ready = endOfFrame ? (c.frame < frameCount || !c.waitedInEnd) : c.frame < frameCount && time >= c.until;
                if (ready) Step(c);
            }
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Visibility is a box made from each renderer's position and lossy scale, tested against
        /// the main camera's orthographic rectangle; Unity uses the renderer's real bounds and
        /// every camera, and also sends OnBecameVisible, which is never sent here.
        /// </summary>
        static void Visibility()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector3 eye = cam.transform.position;
            float height = cam.orthographicSize, width = height * Screen.width / Screen.height;
            foreach (Component c in components.ToArray())
            {
                if (c is not Renderer r || c.destroyed) continue;
                bool was = r.isVisible;
                r.isVisible = false;
                if (!r.enabled || !r.owner.activeInHierarchy) continue;
                Vector3 p = r.transform.position, s = r.transform.lossyScale;
                float ex = Math.Abs(s.x) / 2, ey = Math.Abs(s.y) / 2;
                r.isVisible = p.x + ex >= eye.x - width && p.x - ex <= eye.x + width && p.y + ey >= eye.y - height && p.y - ey <= eye.y + height;
                if (was && !r.isVisible)
                {
                    foreach (Component s2 in r.owner.components.ToArray())
                    {
                        if (s2 is MonoBehaviour m && m.onEnabled) Run(m, "OnBecameInvisible");
                    }
                }
            }
        }
    }
}
