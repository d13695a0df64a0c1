// Stand-in for the Unity engine's runtime services (Time, Input, Camera, Application, Debug,
// Resources) and for its renderers, sound, particles and animator, which draw and play nothing:
// they hold their state so that it can be read. Not Unity itself.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class SpaceAttribute : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Read-only and fixed at 0.02 here, while Unity's Time.fixedDeltaTime can also be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale = 1f;
    }

    public static class Input
    {
        internal static bool held, down, up;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 ever answers in this stub, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        internal static string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ArcheryGame");
        public static string productName { get { return "ArcheryGame"; } }
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static string persistentDataPath { get { Directory.CreateDirectory(dataFolder); return dataFolder; } }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    /// <summary>There is no art here: each path answers a blank Sprite, AudioClip or prefab
    /// GameObject named after it, the same one for the same path.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>
        /// A path with no asset still gives a new blank object here, unlike Unity, whose
        /// Resources.Load returns null in that case.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!cache.TryGetValue(key, out Object asset))
            {
                string name = path.Replace('\\', '/').Substring(path.Replace('\\', '/').LastIndexOf('/') + 1);
                if (typeof(T) == typeof(GameObject))
                    asset = new GameObject(name) { sceneRoot = null };
                else
                    asset = (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = name;
                cache[key] = asset;
            }
            return asset as T;
        }
    }

    /// <summary>An orthographic camera on a fixed 1280x720 screen, 72 pixels to a world unit.</summary>
    public class Camera : Behaviour
    {
        const float width = 1280, height = 720, pixelsPerUnit = 72;
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Live<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (p.x - width / 2) / pixelsPerUnit, eye.y + (p.y - height / 2) / pixelsPerUnit, eye.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 eye = transform.position;
            return new Vector3((p.x - eye.x) * pixelsPerUnit + width / 2, (p.y - eye.y) * pixelsPerUnit + height / 2, p.z - eye.z);
        }
    }

    public class Canvas : Behaviour { }
    public class AudioListener : Behaviour { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX, flipY;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string state;
        public float normalizedTime;
        /// <summary>
        /// The layer argument is ignored here, while Unity plays the state on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; this.normalizedTime = normalizedTime; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        /// <summary>How many one-shots were played: the stand-in's record of sound effects.</summary>
        public int oneShots;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { oneShots++; }
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;
        public bool isPlaying = true;
        /// <summary>
        /// A fixed 1 or 0 here, not the number of live particles that Unity counts.
        /// </summary>
        public int particleCount { get { return isPlaying && emitting ? 1 : 0; } }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }
}
