// Stand-in for the Unity engine's player loop: the calls a host makes in Unity's place (scenes,
// frames, mouse, data folder, network, reset) and the machinery behind the other stand-ins.
// Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float wake; public int frame; }
        internal class Call { public MonoBehaviour owner; public string method; public float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly List<Action> later = new List<Action>();
        internal static Scene building;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frame;
        static float fixedTime;

        /// <summary>Exceptions thrown by the game's scripts, logged and passed over as Unity does.</summary>
        public static int Errors { get; private set; }

        /// <summary>Registers a scene in build order with the code that builds its objects.</summary>
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        public static string DataPath { set { Application.dataFolder = value; } }
        public static bool Online { set { Application.internetReachability = value ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }

        public static void Press(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); Input.held = Input.down = true; }
        public static void Move(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
        public static void Release() { Input.held = false; Input.up = true; }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += Time.fixedDeltaTime) Frame();
        }

        /// <summary>One frame: scene loads, Start, fixed steps with physics, Update, coroutines and
        /// Invokes, LateUpdate, then destruction.</summary>
        public static void Frame()
        {
            frame++;
            foreach (AsyncOperation op in loads.ToArray()) op.Step();
            // Each frame lasts exactly fixedDeltaTime × timeScale, so at scale 1 exactly one fixed
            // step runs per frame. Unity's deltaTime follows the real frame time instead.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> list = Live<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in list)
                if (!b.started && Alive(b)) { b.started = true; Send(b, "Start"); }
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
            {
                Send(list, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Send(list, "Update");
            foreach (Action a in later.ToArray()) { later.Remove(a); a(); }
            foreach (Routine r in routines.ToArray())
                if (routines.Contains(r) && r.frame < frame && Time.time >= r.wake - 1e-5f) Step(r);
            foreach (Call c in invokes.Where(c => Time.time >= c.at - 1e-5f).ToArray())
            {
                invokes.Remove(c);
                Guard(() => Method(c.owner.GetType(), c.method).Invoke(c.owner, null));
            }
            Send(list, "LateUpdate");
            foreach (var d in doomed.Where(d => Time.time >= d.at - 1e-5f).ToArray()) { doomed.Remove(d); Kill(d.obj); }
            Input.down = Input.up = false;
        }

        /// <summary>Drops every object, scene, timer and setting, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) Kill(g);
            objects.Clear(); scenes.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); loads.Clear(); later.Clear();
            SceneManager.loaded.Clear();
            SceneManager.active = null;
            SceneManager.kept = new Scene { name = "DontDestroyOnLoad", isLoaded = true };
            Resources.cache.Clear();
            Time.time = 0; Time.timeScale = 1; fixedTime = 0; frame = 0; Errors = 0;
            Input.held = Input.down = Input.up = false;
            Physics2D.gravity = new Vector2(0, -9.81f);
            // Random is seeded with 1 at every reset, so runs repeat exactly. Unity does not start
            // each run from the same seed.
            Random.source = new System.Random(1);
            Online = true;
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            GooglePlayGames.PlayGamesPlatform.instance = null;
        }

        internal static IEnumerable<T> Live<T>()
        {
            foreach (GameObject g in objects.ToArray())
                if (g.live)
                    foreach (Component c in g.components.ToArray())
                        if (c is T t) yield return t;
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.live; }

        static void Send(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour b in list)
                if (b.started && Alive(b)) Send(b, message);
        }

        static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m != null) Guard(() => m.Invoke(b, null));
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                Errors++;
                Console.Error.WriteLine(e is TargetInvocationException t ? t.InnerException : e);
            }
        }

        // Unity's messages may be private and may be declared by a base class.
        static MethodInfo Method(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = found;
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
        }

        internal static void Wake(GameObject g)
        {
            if (!g.live) return;
            foreach (Component c in g.components.ToArray()) Awake(c);
            foreach (Transform child in g.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, steps = steps };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            bool more = false;
            Guard(() => more = r.steps.MoveNext());
            if (!more) { routines.Remove(r); return; }
            r.frame = frame;
            // Only WaitForSeconds delays a routine here. Any other yielded value, including a
            // nested Coroutine, resumes it on the next frame, whereas Unity waits for a yielded
            // Coroutine to finish.
            r.wake = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void Kill(Object obj)
        {
            if (obj == null) return;
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
                foreach (Component c in g.components.ToArray()) Kill(c);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                routines.RemoveAll(r => r.owner == c);
                invokes.RemoveAll(i => i.owner == c);
            }
        }

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
            if (parent == null)
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
                copy.transform.localScale = source.transform.lossyScale;
                copy.sceneRoot = SceneManager.active;
            }
            else copy.transform.SetParent(parent, false);
            Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c is Transform t)
                {
                    copy.transform.localPosition = t.localPosition;
                    copy.transform.localRotation = t.localRotation;
                    copy.transform.localScale = t.localScale;
                    map[t] = copy.transform;
                    continue;
                }
                // A memberwise clone shares arrays and lists with the original component. Unity's
                // Instantiate gives serialized arrays and lists fresh copies.
                Component clone = (Component)MemberwiseCloneOf(c);
                clone.owner = copy;
                if (clone is Behaviour b) b.awoken = b.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCloneOf(object o) { return memberwiseClone.Invoke(o, null); }

        internal static void LoadNow(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene old in SceneManager.loaded.ToArray()) SceneManager.Unload(old);
            }
            Scene scene = new Scene { name = scenes[index].name, buildIndex = index };
            if (mode == LoadSceneMode.Single || SceneManager.active == null) SceneManager.active = scene;
            building = scene;
            try { scenes[index].build(); } finally { building = null; }
            scene.isLoaded = true;
            SceneManager.loaded.Add(scene);
            foreach (GameObject root in scene.GetRootGameObjects()) Wake(root);
        }
    }
}
