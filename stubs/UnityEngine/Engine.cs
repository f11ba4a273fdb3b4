// The engine's own loop, in place of Unity's player: object and behaviour registries, the
// lifecycle messages, coroutines, Invoke timers, UI fades, deferred destruction and scene switches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public Action build;
    }

    internal sealed class InvokeTimer
    {
        public MonoBehaviour owner;
        public string method;
        public double next;
        public float rate;

        public InvokeTimer(MonoBehaviour owner, string method, double next, float rate)
        {
            this.owner = owner;
            this.method = method;
            this.next = next;
            this.rate = rate;
        }
    }

    internal sealed class Fade
    {
        public CanvasRenderer renderer;
        public float from;
        public float to;
        public double start;
        public float duration;
    }

    internal static class Engine
    {
        /// <summary>
        /// Simulated time moves by this fixed step each frame, whatever the wall clock does.
        /// Unity's deltaTime instead follows how long each real frame took.
        /// </summary>
        public const float deltaTime = 1f / 30f;
        public static double time;
        public static int frame;
        public static bool loading;

        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        public static readonly List<Coroutine> coroutines = new List<Coroutine>();
        public static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        public static readonly List<Fade> fades = new List<Fade>();
        public static readonly List<Object> destroyQueue = new List<Object>();
        public static readonly List<string> errors = new List<string>();
        public static readonly Dictionary<string, SceneData> scenes = new Dictionary<string, SceneData>();

        public static SceneData activeScene = new SceneData { name = "", buildIndex = -1 };
        public static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
        public static SceneData pendingScene;
        public static AsyncOperation pendingOperation;

        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        public static bool InScene(GameObject go)
        {
            GameObject root = go.transform.root.gameObject;
            return !go.destroyed && !root.destroyed && root.scene != null;
        }

        public static IEnumerable<GameObject> LiveObjects()
        {
            return objects.ToList().Where(InScene);
        }

        public static string PathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        /// <summary>A name, or a path whose parts end the object's own path.</summary>
        public static bool PathMatches(GameObject go, string path)
        {
            string[] parts = path.Split('/');
            Transform current = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (current == null || current.gameObject.name != parts[i])
                {
                    return false;
                }
                current = current.parent;
            }
            return true;
        }

        public static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            errors.Add(e.GetType().Name + ": " + e.Message);
            Console.WriteLine("Exception: " + e);
        }

        private static MethodInfo Method(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    // Only methods without parameters are found. A message declared with a
                    // parameter, such as OnTriggerEnter(Collider), is therefore never sent here,
                    // where Unity would call it with its argument.
                    found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methodCache[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Calls a message by name, whatever its access; false when there is none.</summary>
        public static bool Send(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = Method(behaviour.GetType(), name);
            if (method == null)
            {
                return false;
            }
            try
            {
                // Any message that returns an IEnumerator, Awake and Update included, is run as a
                // coroutine here. Unity accepts a coroutine only for Start and some event
                // messages, and reports an error for Awake or Update.
                if (method.Invoke(behaviour, null) is IEnumerator routine)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return true;
        }

        /// <summary>Awake once, then OnEnable, as an active object's behaviour comes alive.</summary>
        public static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed)
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (!behaviour.destroyed && behaviour.enabledFlag && !behaviour.enableCalled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enableCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        public static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                Send(behaviour, "OnDisable");
            }
        }

        public static void Activate(GameObject go)
        {
            if (loading || go.destroyed || !InScene(go) || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(behaviour);
            }
            foreach (Transform child in go.transform)
            {
                Activate(child.gameObject);
            }
        }

        public static void Deactivate(GameObject go)
        {
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                Disable(behaviour);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        public static void DestroyNow(Object obj)
        {
            // Passing a Component here destroys its whole GameObject, while Unity's Destroy of a
            // component removes only that component.
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null || go.destroyed)
            {
                return;
            }
            if (go.activeInHierarchy && InScene(go))
            {
                Deactivate(go);
            }
            MarkDestroyed(go);
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform)
            {
                MarkDestroyed(child.gameObject);
            }
            foreach (var component in go.components.ToList())
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                component.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
            behaviours.RemoveAll(x => ReferenceEquals(x.gameObject, go));
        }

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            while (true)
            {
                if (coroutine.stack.Count == 0)
                {
                    coroutine.done = true;
                    return;
                }
                IEnumerator top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    coroutine.done = true;
                    return;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.wait = top.Current;
                coroutine.waitFrame = frame;
                coroutine.resumeAt = top.Current is WaitForSeconds w ? time + w.seconds : 0;
                return;
            }
        }

        private static bool Ready(Coroutine coroutine)
        {
            switch (coroutine.wait)
            {
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine other:
                    return other.done;
                case WaitForSeconds _:
                    return frame > coroutine.waitFrame && time >= coroutine.resumeAt - 1e-6;
                default:
                    // Any yielded value not matched above, null included, resumes on the next
                    // frame. Unity gives some other yield instructions their own timing, such as
                    // WaitForEndOfFrame, which resumes later in the same frame.
                    return frame > coroutine.waitFrame;
            }
        }

        private static bool Alive(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && InScene(behaviour.gameObject) && behaviour.gameObject.activeInHierarchy;
        }

        public static void Frame()
        {
            frame++;
            time += deltaTime;

            foreach (var behaviour in behaviours.ToList())
            {
                if (!behaviour.started && behaviour.awoken && behaviour.enabledFlag && Alive(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours.ToList())
            {
                if (behaviour.started && behaviour.enabledFlag && Alive(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && Alive(coroutine.owner) && Ready(coroutine))
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(x => x.done || !Alive(x.owner));
            foreach (var timer in invokes.ToList())
            {
                if (timer.owner.destroyed)
                {
                    invokes.Remove(timer);
                }
                else if (time >= timer.next - 1e-6 && Alive(timer.owner))
                {
                    if (timer.rate > 0)
                    {
                        timer.next += timer.rate;
                    }
                    else
                    {
                        invokes.Remove(timer);
                    }
                    Send(timer.owner, timer.method);
                }
            }
            foreach (var fade in fades.ToList())
            {
                float t = fade.duration <= 0 ? 1 : Mathf.Clamp01((float)((time - fade.start) / fade.duration));
                fade.renderer.SetAlpha(Mathf.Lerp(fade.from, fade.to, t));
                if (t >= 1)
                {
                    fades.Remove(fade);
                }
            }
            foreach (var behaviour in behaviours.ToList())
            {
                if (behaviour.started && behaviour.enabledFlag && Alive(behaviour))
                {
                    Send(behaviour, "LateUpdate");
                }
            }

            foreach (var obj in destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                SwitchScene();
            }
        }

        /// <summary>Destroys the active scene's objects, except DontDestroyOnLoad roots, then
        /// builds the next scene and wakes its objects.</summary>
        public static void SwitchScene()
        {
            SceneData next = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            pendingOperation = null;
            foreach (var go in objects.ToList())
            {
                if (!go.destroyed && go.transform.parent == null && go.scene == activeScene)
                {
                    DestroyNow(go);
                }
            }
            activeScene = next;
            Console.WriteLine("[scene " + next.name + "]");
            loading = true;
            try
            {
                next.build?.Invoke();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            loading = false;
            foreach (var go in objects.ToList())
            {
                if (go.transform.parent == null && go.scene == next)
                {
                    Activate(go);
                }
            }
            if (operation != null)
            {
                operation.done = true;
            }
        }

        /// <summary>Forgets every object and timer, for a fresh start of the game.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            fades.Clear();
            destroyQueue.Clear();
            errors.Clear();
            pendingScene = null;
            pendingOperation = null;
            activeScene = new SceneData { name = "", buildIndex = -1 };
            time = 0;
            frame = 0;
        }
    }
}
