// Stand-in for the Unity engine's runtime, written for this project: the frame loop (messages,
// coroutines, await continuations, plain physics and trigger messages, Destroy), Instantiate,
// scenes, Time, Input, Debug and SceneManager. StandIn itself is the host's part, not Unity's API:
// it runs a frame, registers scenes, presses keys and buttons, holds axes and clears everything.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class StandIn
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, double time)> pendingDestroys = new List<(Object, double)>();
        private static HashSet<(ITrigger, ITrigger)> touching = new HashSet<(ITrigger, ITrigger)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly FrameContext context = new FrameContext();
        private static double time;
        internal static int frame;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void PressKey(KeyCode key) => Input.pressedKeys.Add(key);

        public static void PressButton(string name) => Input.pressedButtons.Add(name);

        public static void SetAxis(string name, float value) => Input.axes[name] = value;

        public static void SetJoystickNames(params string[] names) => Input.joysticks = names;

        /// <summary>A prefab: an object kept out of the scene (no messages) that Instantiate copies.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isAsset = true };

        /// <summary>Destroys every object and forgets scenes, input, coroutines and time.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            touching.Clear();
            context.Clear();
            Input.Clear();
            time = 0;
            frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
        }

        /// <summary>Runs one frame of the given length: scenes, physics, Start, Update, coroutines, Destroy.</summary>
        public static void Frame(float deltaTime)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                frame++;
                time += deltaTime;
                Time.time = (float)time;
                Time.deltaTime = deltaTime;
                Input.NextFrame();
                LoadPendingScenes();
                StepPhysics(deltaTime);
                var behaviours = Live().OfType<MonoBehaviour>().ToList();
                foreach (var b in behaviours.Where(b => !b.started && IsRunning(b)))
                {
                    b.started = true;
                    Send(b, "Start");
                }
                // Only Start and Update reach scripts in this loop. FixedUpdate and LateUpdate are
                // never sent, though Unity calls both each frame.
                foreach (var b in behaviours.Where(b => b.started && IsRunning(b))) Send(b, "Update");
                foreach (var c in coroutines.ToArray())
                    if (!c.done && frame >= c.resumeFrame && time >= c.resumeTime - 1e-6) Advance(c);
                coroutines.RemoveAll(c => c.done);
                context.RunPending();
                foreach (var d in pendingDestroys.Where(d => d.time <= time + 1e-6).ToArray())
                {
                    pendingDestroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private static bool IsRunning(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        /// <summary>Components of every active object.</summary>
        private static IEnumerable<Component> Live() =>
            objects.Where(go => go.activeInHierarchy).ToList().SelectMany(go => go.components.ToList());

        internal static void LoadScene(string name, bool additive) => pendingLoads.Add((name, additive));

        private static void LoadPendingScenes()
        {
            foreach (var (name, additive) in pendingLoads.ToList())
            {
                pendingLoads.Remove((name, additive));
                if (!additive)
                    foreach (var go in objects.Where(o => !o.isAsset && o.transform.parent is null).ToList()) DestroyNow(go);
                if (scenes.TryGetValue(name, out var build)) build();
                else Debug.LogError($"Scene '{name}' is not registered.");
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            return methods[(type, name, argCount)] = found;
        }

        /// <summary>Calls the named method, private ones too, if the component has it; an exception is logged, as in Unity.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var method = FindMethod(target.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                // Any return value is dropped. A Start or other message written as an IEnumerator
                // therefore never runs its body here, while Unity starts such a method as a
                // coroutine.
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Awake, OnEnable or OnDisable for an object whose activeInHierarchy changed, and its subtree.</summary>
        internal static void Propagate(GameObject go, bool active)
        {
            foreach (var c in go.components.ToList())
            {
                if (active) Activate(c);
                else Deactivate(c);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, active);
        }

        private static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled) Send(c, "OnEnable");
        }

        private static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.enabled && c.awoken) Send(c, "OnDisable");
            StopCoroutines(co => co.owner == c);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.components.All(c => !need.m_Type0.IsInstanceOfType(c))) AddComponent(go, need.m_Type0);
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = go;
            if (component is Transform t) ReplaceTransform(go, t);
            else go.components.Add(component);
            if (go.activeInHierarchy) Activate(component);
            return component;
        }

        /// <summary>A RectTransform takes the place of the plain Transform.</summary>
        private static void ReplaceTransform(GameObject go, Transform replacement)
        {
            var old = go.transform;
            replacement.localPosition = old.localPosition;
            foreach (var child in old.children.ToList()) child.SetParent(replacement, false);
            go.components[0] = replacement;
            go.transform = replacement;
            if (old.parent != null)
            {
                replacement.SetParent(old.parent, false);
                old.parent.children.Remove(old);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.resumeFrame = frame + 1;
            // A yielded Coroutine or nested IEnumerator, like any value other than WaitForSeconds,
            // waits only one frame here. Unity waits until that nested coroutine has finished.
            c.resumeTime = c.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(which)) c.done = true;
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is object) pendingDestroys.Add((obj, time + delay));
        }

        /// <summary>
        /// No OnDestroy message is sent to the destroyed object's scripts, unlike Unity, which
        /// calls OnDestroy after OnDisable.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Propagate(go, false);
                go.destroyed = true;
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components) c.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c.gameObject.activeInHierarchy) Deactivate(c);
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        // ---- physics ----

        private static void StepPhysics(float dt)
        {
            // Physics advances once per frame by that frame's deltaTime. Unity steps it at a fixed
            // timestep, zero or more times per frame.
            var live = Live().ToList();
            foreach (var body in live.OfType<Rigidbody>()) body.Step(dt);
            foreach (var agent in live.OfType<NavMeshAgent>().Where(a => a.enabled)) agent.Step(dt);
            var colliders = live.OfType<ITrigger>().Where(t => t.Enabled).OrderBy(t => ((Object)t).id).ToList();
            var now = new HashSet<(ITrigger, ITrigger)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    ITrigger a = colliders[i], b = colliders[j];
                    // Pairs count without a Rigidbody on either object, unlike Unity, where
                    // trigger messages need at least one. Overlap is tested on axis-aligned
                    // bounds, so a sphere counts as its enclosing box and rotation is ignored.
                    // Only trigger Enter and Exit are sent: there is no OnTriggerStay and no
                    // OnCollision message, and solid colliders do not block each other.
                    if (a.Is2D == b.Is2D && (a.IsTrigger || b.IsTrigger) && ((Component)a).gameObject != ((Component)b).gameObject
                        && a.Bounds.Intersects(b.Bounds))
                        now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p))) SendTrigger(pair, "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p))) SendTrigger(pair, "Exit");
            touching = now;
        }

        private static void SendTrigger((ITrigger a, ITrigger b) pair, string kind)
        {
            string message = "OnTrigger" + kind + (pair.a.Is2D ? "2D" : "");
            Notify((Component)pair.a, message, pair.b);
            Notify((Component)pair.b, message, pair.a);
        }

        private static void Notify(Component to, string message, ITrigger other)
        {
            if (!to.gameObject.activeInHierarchy) return;
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, message, other);
        }

        // ---- instantiate ----

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map); // silent, as a prefab, until its fields are in
            foreach (var pair in map.Where(p => p.Key is Component))
                CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            else
            {
                root.transform.position = source.transform.position;
                root.transform.Rotation = source.transform.Rotation;
            }
            root.isAsset = false;
            if (root.activeInHierarchy) Propagate(root, true);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { activeSelf = source.activeSelf, isAsset = true };
            map[source] = go;
            foreach (var c in source.components)
                map[c] = c.GetType() == typeof(Transform) ? go.transform : AddComponent(go, c.GetType());
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                childCopy.isAsset = false;
            }
            return go;
        }

        /// <summary>Copies what Unity serializes: public or [SerializeField] fields, not static.</summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static bool IsSerializable(Type t) =>
            !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface
            && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsArray && IsSerializable(t.GetElementType())
                || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0])
                || t.IsClass && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false));

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            if (value.GetType().IsValueType) return value;
            var copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, map);
            return copy;
        }

        /// <summary>Runs await continuations on the game thread, inside the frame loop.</summary>
        private sealed class FrameContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

            internal void RunPending()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var work); n--)
                {
                    try
                    {
                        work.Item1(work.Item2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }

            internal void Clear() => queue.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Reads what the host set through StandIn: a press counts on the frame after it.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>(), downKeys = new HashSet<KeyCode>();
        internal static HashSet<string> pressedButtons = new HashSet<string>(), downButtons = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static string[] joysticks = new string[0];

        public static bool GetKeyDown(KeyCode key) => downKeys.Contains(key);

        public static bool GetButtonDown(string buttonName) => downButtons.Contains(buttonName);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;

        public static string[] GetJoystickNames() => (string[])joysticks.Clone();

        internal static void NextFrame()
        {
            (downKeys, pressedKeys) = (pressedKeys, new HashSet<KeyCode>());
            (downButtons, pressedButtons) = (pressedButtons, new HashSet<string>());
        }

        internal static void Clear()
        {
            pressedKeys.Clear();
            downKeys.Clear();
            pressedButtons.Clear();
            downButtons.Clear();
            axes.Clear();
            joysticks = new string[0];
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>Loads at the start of the next frame: Single destroys every object first.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            StandIn.LoadScene(sceneName, mode == LoadSceneMode.Additive);
    }
}
