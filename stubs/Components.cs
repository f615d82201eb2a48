// Engine stand-in: the built-in components, assets and services that the game's scripts use (renderers,
// colliders, bodies, sound, camera, raycasts, input, time, application, screen, saved values, resources).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal bool isVisible;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>A force over one physics step of 0.02 s on a body of mass 1.</summary>
        public void AddForce(Vector2 force) => velocity += force * 0.02f;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        /// <summary>Animations are not drawn here.</summary>
        public void Play(string stateName) { }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;

        /// <summary>The host plays the sound: it prints it.</summary>
        public void Play()
        {
            if (enabled) Console.WriteLine("sound " + name);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 8;

        public static Camera main
        {
            get
            {
                foreach (Component c in Host.components)
                {
                    if (c is Camera cam && !c.destroyed && cam.enabled && c.owner.tag == "MainCamera" && c.owner.activeInHierarchy) return cam;
                }
                return null;
            }
        }

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (p.x / Screen.width * 2 - 1) * HalfWidth, eye.y + (p.y / Screen.height * 2 - 1) * orthographicSize, eye.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 eye = transform.position;
            return new Vector3(((p.x - eye.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - eye.y) / orthographicSize + 1) / 2 * Screen.height, p.z - eye.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        /// <summary>Hits the nearest enabled box of an active object whose x, y extent holds the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (Component c in Host.components)
            {
                if (c is not BoxCollider box || c.destroyed || !box.enabled || !c.owner.activeInHierarchy) continue;
                Vector3 p = c.transform.position, s = Vector3.Scale(box.size, c.transform.lossyScale);
                // Only the ray origin's x and y and boxes at or beyond its z count, and rotation
                // is ignored. Unity's Physics.Raycast follows the ray's direction and handles
                // rotated colliders.
                if (Math.Abs(ray.origin.x - p.x) <= Math.Abs(s.x) / 2 && Math.Abs(ray.origin.y - p.y) <= Math.Abs(s.y) / 2 && p.z >= ray.origin.z && p.z < nearest)
                {
                    nearest = p.z;
                    hit.collider = box;
                }
            }
            return hit.collider != null;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static bool held, wasHeld;
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Settable here, and the tilt command sets it. In Unity it is read-only and comes from the
        /// device sensor.
        /// </summary>
        public static Vector3 acceleration { get; set; }

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() => wasHeld = held;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; } = 1 / 60f;
    }

    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// Read from the LANG environment variable and limited to English or Korean. Unity reports
        /// the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English;

        public static string loadedLevelName => Host.loadedScene;

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadLevel(string name) => Host.pendingLoad = name;

        public static void OpenURL(string url) => Console.WriteLine("open URL " + url);

        public static void Quit()
        {
            Console.WriteLine("quit");
            foreach (Component c in Host.components.ToArray())
            {
                if (c is MonoBehaviour m && m.onEnabled) Host.Run(m, "OnApplicationQuit");
            }
            Host.quit = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1366 by 768, while Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1366;
        public static int height => 768;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("vibrate");
    }

    public static class Resources
    {
        /// <summary>A sprite named after the file when Resources/path.png lies beside the program.</summary>
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (type != typeof(Sprite) || !File.Exists(file)) return null;
            return new Sprite { name = Path.GetFileName(path) };
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process, unlike Unity, which keeps them on disk
        /// between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
    }
}
