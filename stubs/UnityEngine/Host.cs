// Stand-in for the Unity engine loop (not Unity API): the host program and tests drive frames,
// scenes, prefabs and input through it. Lifecycle methods are called by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Simulates a play session by sorting each new object into a live, pending or asset list as it
    /// is created, so that only live, active objects get Awake and OnEnable and have Start queued.
    /// Each Step advances one fixed frame and runs queued Starts, then FixedUpdate and physics as
    /// often as the fixed clock allows, then Update, LateUpdate and OnGUI, then queued destroys, a
    /// requested scene load and the quit broadcast, in that order. Script methods are found by
    /// reflection and cached per type and name, and exceptions they throw are kept in Exceptions.
    /// Reset tears everything down between runs.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Each Step moves the clock by this fixed 0.02 s, whereas Unity measures the real frame
        /// time, so one simulated second here is always 50 Steps.
        /// </summary>
        public const float FrameTime = 0.02f;

        // Where lines a user would see or hear go.
        public static Action<string> Output = Console.WriteLine;
        // Exceptions thrown by game scripts; logged and kept, as Unity logs and goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; private set; }

        static List<GameObject> live = new List<GameObject>();
        static List<GameObject> pending = new List<GameObject>();
        static List<GameObject> assets = new List<GameObject>();
        static List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Queue<Component> startQueue = new Queue<Component>();
        static int suspend;
        static int assetDepth;
        static string levelToLoad;
        static bool quitSent;
        static float fixedTime;

        public static void Print(string line)
        {
            Output(line);
        }

        // ---- building ----

        public static void Build(Action build)
        {
            suspend++;
            try
            {
                build();
            }
            finally
            {
                suspend--;
            }
            if (suspend == 0)
                WakePending();
        }

        public static GameObject Prefab(Func<GameObject> build)
        {
            assetDepth++;
            try
            {
                return build();
            }
            finally
            {
                assetDepth--;
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            Object asset;
            return resources.TryGetValue(path, out asset) ? asset : null;
        }

        internal static void Created(GameObject go)
        {
            if (assetDepth > 0)
            {
                go.asset = true;
                assets.Add(go);
            }
            else if (suspend > 0)
            {
                go.pending = true;
                pending.Add(go);
            }
            else
            {
                live.Add(go);
                go.awake = true;
            }
        }

        static void WakePending()
        {
            List<GameObject> woken = pending;
            pending = new List<GameObject>();
            foreach (GameObject go in woken)
            {
                go.pending = false;
                if (!go.destroyed)
                    live.Add(go);
            }
            foreach (GameObject go in woken)
                UpdateActivation(go);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
        {
            GameObject clone;
            suspend++;
            try
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                clone = CloneTree(original, null, map);
                clone.name = original.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
                clone.transform.position = position;
                clone.transform.rotation = rotation;
                // A hook Unity does not have: it sees the clone with its position set, before any
                // Awake or OnEnable runs on it.
                if (beforeAwake != null)
                    beforeAwake(clone);
            }
            finally
            {
                suspend--;
            }
            // When Instantiate runs inside Build, suspend is still above zero here, so the clone's
            // Awake and OnEnable wait until Build finishes, whereas Unity runs them before
            // Instantiate returns.
            if (suspend == 0)
                WakePending();
            return clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeFlag = source.activeFlag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParentRaw(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour)
                    ((Behaviour)cc).enabled = ((Behaviour)c).enabled;
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // Copies what Unity would serialize: public or [SerializeField] fields of the game's types, and
        // every field of the stand-ins' own component types. References inside the copied tree are
        // pointed at the copies.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    object value;
                    if (CopyValue(f.GetValue(source), map, stub, out value))
                        f.SetValue(target, value);
                }
            }
        }

        static bool CopyValue(object value, Dictionary<Object, Object> map, bool stub, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return true;
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                if (map.TryGetValue(obj, out mapped))
                    copy = mapped;
                return true;
            }
            if (value is Delegate)
                return false;
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object item;
                    if (CopyValue(source.GetValue(i), map, stub, out item))
                        array.SetValue(item, i);
                }
                copy = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object item;
                    if (CopyValue(element, map, stub, out item))
                        list.Add(item);
                }
                copy = list;
                return true;
            }
            bool ownType = type.Assembly == typeof(Host).Assembly;
            if (type.IsValueType && type.Namespace == "UnityEngine")
                return true;
            if (!ownType && !type.IsSerializable)
                return false;
            object result = type.IsValueType ? value
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, result, map);
            copy = result;
            return true;
        }

        // As Unity's serializer does, a new script's serialized arrays, lists and [Serializable]
        // objects start empty rather than null.
        internal static void FillSerialized(object target)
        {
            if (target.GetType().Assembly == typeof(Host).Assembly)
                return;
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || typeof(Object).IsAssignableFrom(t))
                    continue;
                if (t.IsArray)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null && t.Assembly != typeof(Host).Assembly)
                    f.SetValue(target, Activator.CreateInstance(t));
            }
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (go.awake && Live(go))
                Activate(c);
        }

        static bool Live(GameObject go)
        {
            return !go.asset && !go.pending && !go.destroyed;
        }

        // Runs Awake/OnEnable or OnDisable for every object below go whose active state changed.
        internal static void UpdateActivation(GameObject go)
        {
            bool active = Live(go) && go.activeInHierarchy;
            if (active && !go.awake)
            {
                go.awake = true;
                foreach (Component c in go.components.ToArray())
                    Activate(c);
            }
            else if (!active && go.awake)
            {
                go.awake = false;
                foreach (Component c in go.components.ToArray())
                {
                    if (c.enableCalled)
                    {
                        c.enableCalled = false;
                        Call(c, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                UpdateActivation(child.gameObject);
        }

        static void Activate(Component c)
        {
            if (c.destroyed || !c.gameObject.awake)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !c.enableCalled && c.gameObject.awake && !c.destroyed)
            {
                c.enableCalled = true;
                Call(c, "OnEnable");
                if (!c.started)
                    startQueue.Enqueue(c);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.awake || b.destroyed)
                return;
            if (b.enabled)
                Activate(b);
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m))
                return m;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null)
                    break;
            }
            methods[(type, name)] = m;
            return m;
        }

        static void Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null)
                return;
            ParameterInfo[] parameters = m.GetParameters();
            object[] values = null;
            if (parameters.Length > 0)
            {
                values = new object[parameters.Length];
                for (int i = 0; i < values.Length; i++)
                    values[i] = i < args.Length ? args[i] : null;
            }
            try
            {
                m.Invoke(c, values);
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.LogError(c.GetType().Name + "." + name + ": " + e.InnerException);
            }
        }

        // Sends a message to every component of the object, as GameObject.SendMessage does.
        internal static void Send(GameObject go, string name, object arg)
        {
            if (go.destroyed || !go.awake)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed)
                    Call(c, name, arg);
            }
        }

        public static void Broadcast(string methodName, params object[] args)
        {
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || !go.awake)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed)
                        Call(c, methodName, args);
                }
            }
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || !go.awake)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed)
                        yield return c;
                }
            }
        }

        internal static IEnumerable<Object> Findable(Type type)
        {
            foreach (GameObject go in live.Concat(pending).ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
                }
            }
        }

        static void CallAll(string name)
        {
            foreach (Component c in LiveComponents())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.enabled && c.started && c.gameObject.awake && !c.destroyed)
                    Call(c, name);
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                Component c = startQueue.Dequeue();
                Behaviour b = c as Behaviour;
                if (c.destroyed || c.started || !c.gameObject.awake || (b != null && !b.enabled) || Doomed(c))
                    continue;
                c.started = true;
                Call(c, "Start");
            }
        }

        // ---- frames ----

        public static void Step()
        {
            Time.Advance(FrameTime);
            RunStarts();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 0.0001f)
            {
                fixedTime -= Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                RunStarts();
            }
            CallAll("Update");
            CallAll("LateUpdate");
            // Called once per Step here, whereas Unity calls OnGUI several times per frame, once
            // for each GUI event such as layout and repaint.
            CallAll("OnGUI");
            Input.EndFrame();
            ProcessDestroys();
            if (levelToLoad != null)
                LoadLevelNow();
            if (QuitRequested && !quitSent)
            {
                quitSent = true;
                // Only the message is sent here. Unity's quit goes on to disable and destroy every
                // object, but nothing is destroyed at this point. Frames stops stepping, and
                // objects are torn down only when Reset runs.
                Broadcast("OnApplicationQuit");
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
                Step();
        }

        internal static void RequestQuit()
        {
            QuitRequested = true;
        }

        internal static void QueueDestroy(Object obj)
        {
            if ((object)obj != null && !obj.destroyed && !destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        // Whether the component or an object above it waits to be destroyed.
        static bool Doomed(Component c)
        {
            if (destroyQueue.Contains(c))
                return true;
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (destroyQueue.Contains(t.gameObject))
                    return true;
            }
            return false;
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> queue = destroyQueue;
                destroyQueue = new List<Object>();
                foreach (Object obj in queue)
                    DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                DestroyComponent((Component)obj);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            go.transform.SetParentRaw(null);
            go.destroyed = true;
            live.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c.enableCalled)
            {
                c.enableCalled = false;
                Call(c, "OnDisable");
            }
            if (c.awoken)
                Call(c, "OnDestroy");
            c.destroyed = true;
        }

        // ---- scenes ----

        internal static void RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' is not registered");
                return;
            }
            levelToLoad = name;
            Application.isLoadingLevel = true;
        }

        static void LoadLevelNow()
        {
            string name = levelToLoad;
            levelToLoad = null;
            Application.isLoadingLevel = true;
            foreach (GameObject go in live.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                    DestroyNow(go);
            }
            Application.loadedLevelName = name;
            Build(scenes[name]);
            Application.isLoadingLevel = false;
        }

        // Ends the run as leaving play mode does (every object destroyed), and drops every registration.
        public static void Reset()
        {
            Application.isLoadingLevel = true;
            // Until none is left: OnDestroy handlers may make new objects (a singleton found missing).
            while (live.Concat(pending).Concat(assets).Any(go => !go.destroyed))
            {
                foreach (GameObject go in live.Concat(pending).Concat(assets).ToArray())
                {
                    if (go.transform.parent == null)
                        DestroyNow(go);
                }
            }
            live.Clear();
            pending.Clear();
            assets.Clear();
            destroyQueue.Clear();
            startQueue.Clear();
            scenes.Clear();
            resources.Clear();
            Exceptions.Clear();
            levelToLoad = null;
            QuitRequested = false;
            quitSent = false;
            fixedTime = 0;
            suspend = 0;
            assetDepth = 0;
            Application.isLoadingLevel = false;
            Application.loadedLevelName = string.Empty;
            Time.Reset();
            Input.Reset();
        }

        // ---- input fed by the host ----

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        public static void SetAxis(string axis, float value)
        {
            Input.axes[axis] = value;
        }

        public static void Touch(float x, float y)
        {
            Input.AddTouch(new Vector2(x, y));
        }

        public static void Drag(float x, float y)
        {
            Input.MoveTouch(new Vector2(x, y));
        }

        public static void ReleaseTouches()
        {
            Input.ReleaseTouches();
        }

        public static void SetMouse(float x, float y, bool pressed)
        {
            Input.SetMouse(new Vector3(x, y, 0), pressed);
        }
    }
}
