// Stand-in for the Unity engine's player loop: it sends the messages (Awake, OnEnable, Start,
// Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy), runs Invoke and coroutines, moves
// rigidbodies, reports trigger overlaps and renderer visibility, and loads the scene that the
// start registers. Engine.RunFrame is the one call that runs a frame.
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
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        internal static bool loadPending;
        static Action sceneBuilder;
        static float fixedTime;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>What the messages threw: the engine logs it and goes on, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>
        /// Starts the app: registers the scene builder for SceneManager.LoadScene(0), loads it, and
        /// tells every object that the app has focus and is not paused.
        /// </summary>
        public static void LoadScene(Action builder)
        {
            sceneBuilder = builder;
            Load();
            foreach (GameObject go in objects.ToArray())
            {
                SendToObject(go, "OnApplicationFocus", true);
                SendToObject(go, "OnApplicationPause", false);
            }
        }

        /// <summary>Destroys every object, persistent ones too, and puts the clock back.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyNow(go);
            }
            invokes.Clear();
            coroutines.Clear();
            touching.Clear();
            Exceptions.Clear();
            loadPending = false;
            fixedTime = 0f;
            Time.Reset();
            Input.Reset();
        }

        public static void RunFrames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame(deltaTime);
            }
        }

        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();

            // Scripts enabled since the last frame, or during a fixed step, start before the next
            // physics step or Update, as in the engine.
            StartPending();
            fixedTime += Time.deltaTime;
            int steps = 0;
            // At most ten fixed steps run per frame and any time left then is dropped; Unity
            // limits catch-up by Time.maximumDeltaTime instead, not by a count.
            while (fixedTime >= Time.fixedDeltaTime && steps < 10)
            {
                fixedTime -= Time.fixedDeltaTime;
                FixedStep();
                StartPending();
                steps++;
            }
            if (steps == 10)
            {
                fixedTime = 0f;
            }

            Broadcast("Update");

            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at <= Time.time && invokes.Remove(i) && i.owner)
                {
                    Call(i.owner, FindMethod(i.owner.GetType(), i.method, 0), null);
                }
            }
            // Only coroutines that yielded null resume here, and FixedStep resumes those that
            // yielded WaitForFixedUpdate; a routine that yields anything else, such as another
            // coroutine or enumerator, is never resumed, unlike Unity.
            ResumeWaiting(c => c.waitingFor == null);

            Broadcast("LateUpdate");
            ParticleSystem.Tick();
            CheckVisibility();

            if (loadPending)
            {
                loadPending = false;
                Load();
            }
        }

        internal static void Load()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.persistent)
                {
                    DestroyNow(go);
                }
            }
            invokes.RemoveAll(i => !i.owner);
            loading = true;
            try
            {
                sceneBuilder();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy)
                    {
                        break;
                    }
                    Activate(c);
                }
            }
        }

        static void FixedStep()
        {
            float dt = Time.deltaTime;
            // Time.time keeps the frame's value during these steps, whereas Unity reports the
            // fixed-step clock inside FixedUpdate.
            Time.deltaTime = Time.fixedDeltaTime;
            Broadcast("FixedUpdate");
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Rigidbody2D rb in go.GetComponents<Rigidbody2D>())
                {
                    rb.Step(Time.fixedDeltaTime);
                }
            }
            CheckTriggers();
            ResumeWaiting(c => c.waitingFor is WaitForFixedUpdate);
            Time.deltaTime = dt;
        }

        static void CheckTriggers()
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Collider2D c in go.GetComponents<Collider2D>())
                    {
                        if (c.enabled)
                        {
                            colliders.Add(c);
                        }
                    }
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Every enabled collider pair on different objects counts as a trigger overlap
                    // when their circles meet; unlike Unity, no isTrigger flag or Rigidbody2D is
                    // needed and no collision messages are sent.
                    if (a.gameObject != b.gameObject && (a.transform.position - b.transform.position).magnitude <= a.WorldRadius() + b.WorldRadius())
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) || touching.Contains((pair.Item2, pair.Item1)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                SendToObject(pair.Item1.gameObject, message, pair.Item2);
                SendToObject(pair.Item2.gameObject, message, pair.Item1);
            }
            foreach (var pair in touching)
            {
                if (!now.Contains(pair) && !now.Contains((pair.Item2, pair.Item1)))
                {
                    SendToObject(pair.Item1.gameObject, "OnTriggerExit2D", pair.Item2);
                    SendToObject(pair.Item2.gameObject, "OnTriggerExit2D", pair.Item1);
                }
            }
            touching = now;
        }

        static void CheckVisibility()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            Vector3 c = cam.transform.position;
            float halfHeight = cam.orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Renderer r in go.GetComponents<Renderer>())
                {
                    if (!go.activeInHierarchy || !r.enabled)
                    {
                        r.visible = false;
                        continue;
                    }
                    Vector3 p = r.transform.position;
                    Vector3 s = r.transform.lossyScale;
                    // Only the main orthographic camera and a square from the object's scale
                    // decide visibility, not the renderer's bounds and every camera as in Unity.
                    float extent = 0.5f * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                    bool inside = Math.Abs(p.x - c.x) <= halfWidth + extent && Math.Abs(p.y - c.y) <= halfHeight + extent;
                    if (inside != r.visible)
                    {
                        r.visible = inside;
                        SendToObject(go, inside ? "OnBecameVisible" : "OnBecameInvisible", null);
                    }
                }
            }
        }

        static void StartPending()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.live && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is MonoBehaviour b)
                        {
                            list.Add(b);
                        }
                    }
                }
            }
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.live && b.started && !b.destroyed)
                {
                    Send(b, message);
                }
            }
        }

        // Awake when the object is first active, then OnEnable if the behaviour is enabled.
        internal static void Activate(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Propagate(GameObject go, bool nowActive)
        {
            if (loading)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (go.activeInHierarchy != nowActive)
                {
                    return;
                }
                if (nowActive)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c);
                    coroutines.RemoveAll(co => co.owner == c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Propagate(child.gameObject, nowActive);
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyNow(c);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                Deactivate(c);
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.destroyed = true;
                if (!(c is Transform))
                {
                    c.gameObject.components.Remove(c);
                }
                coroutines.RemoveAll(co => co.owner == c);
            }
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneTree(source, null, map);
            foreach (Object o in map.Values)
            {
                if (o is Component c && !(c is Transform))
                {
                    Remap(c, map);
                }
            }
            loading = wasLoading;
            if (copy.activeInHierarchy)
            {
                Propagate(copy, true);
            }
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            Type[] types = source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name, types);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            if (source.transform is RectTransform from)
            {
                var to = (RectTransform)copy.transform;
                to.sizeDelta = from.sizeDelta;
                to.anchoredPosition = from.anchoredPosition;
                to.offsetMin = from.offsetMin;
                to.offsetMax = from.offsetMax;
            }
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component cc = c.CloneFor(copy);
                    copy.components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // A copy's references to objects inside the copied tree point at their copies.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields typed as an Object are remapped; references held in arrays or
                    // lists keep pointing at the originals, whereas Unity remaps those too.
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object value && map.TryGetValue(value, out Object mapped))
                    {
                        f.SetValue(c, mapped);
                    }
                }
            }
        }

        internal static void Resume(Coroutine co)
        {
            coroutines.Remove(co);
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                return;
            }
            if (more)
            {
                co.waitingFor = co.routine.Current;
                coroutines.Add(co);
            }
        }

        static void ResumeWaiting(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (ready(co) && coroutines.Contains(co))
                {
                    Resume(co);
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        static void Send(Component c, string message)
        {
            if (c is MonoBehaviour)
            {
                Call(c, FindMethod(c.GetType(), message, 0), null);
            }
        }

        // Sends a message with one argument (or none) to every script on the object.
        static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour && !c.destroyed)
                {
                    MethodInfo m = FindMethod(c.GetType(), message, argument == null ? 0 : 1);
                    Call(c, m, argument == null ? null : new[] { argument });
                }
            }
        }

        static void Call(Component target, MethodInfo m, object[] arguments)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time { get; private set; }
        static int frameCount;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static void BeginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            // deltaTime is not clamped here; Unity caps it at Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            smoothDeltaTime = frameCount == 0 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = smoothDeltaTime = time = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Reloads the registered scene at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // The index is ignored and the one builder registered by Engine.LoadScene runs again
            // at the end of the current frame; Unity loads the scene with that build index and
            // finishes loading in the next frame.
            Engine.loadPending = true;
        }
    }
}
