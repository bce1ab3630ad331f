// Stand-in for the Unity engine (the player loop: frames, time, messages, Invoke, coroutines, Instantiate, Destroy, scene building): plain, it only lets the game's scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static float timeNow, delta, unscaledNow, unscaledDelta;
        static float scale = 1f;

        public static float time { get { return timeNow; } }
        public static float deltaTime { get { return delta; } }
        public static float unscaledTime { get { return unscaledNow; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        /// <summary>
        /// Any value is stored here, negative ones included, while Unity accepts only 0 to 100 and
        /// reports an error otherwise.
        /// </summary>
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Reset()
        {
            timeNow = delta = unscaledNow = unscaledDelta = 0f;
            scale = 1f;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool done;
        public float progress { get { return progressValue; } }
        public bool isDone { get { return done; } }
        public bool allowSceneActivation = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;     // null, WaitForSeconds (resumeTime set), AsyncOperation or Coroutine
        internal float resumeTime;
        internal int yieldFrame;
        internal bool done;
    }

    public static class Engine
    {
        // Every GameObject not yet destroyed (prefabs and sleeping ones too), in creation order.
        static List<GameObject> objects = new List<GameObject>();
        internal static int frame;

        class BuildBlock
        {
            public List<GameObject> created = new List<GameObject>();
            public bool prefab;
            public SceneData scene;
        }
        static BuildBlock building;

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
            public bool cancelled;
        }
        static List<InvokeEntry> invokes = new List<InvokeEntry>();
        static List<Coroutine> coroutines = new List<Coroutine>();

        class Scheduled
        {
            public float due;
            public bool scaled;
            public int frame;
            public Action action;
        }
        static List<Scheduled> scheduled = new List<Scheduled>();

        class PendingDestroy
        {
            public Object target;
            public float due;
        }
        static List<PendingDestroy> destroys = new List<PendingDestroy>();

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static List<(Collider, Collider)> touchingOrder = new List<(Collider, Collider)>();

        // ---------------------------------------------------------------- frame loop

        // One frame: time, scene loads that may activate, FixedUpdate and triggers (only while time runs),
        // Start for the new, due Invokes, Update, scheduled actions, coroutines, agents move, LateUpdate, then destroys.
        public static void Frame(float deltaTime)
        {
            frame++;
            Time.unscaledDelta = deltaTime;
            Time.unscaledNow += deltaTime;
            Time.delta = deltaTime * Time.timeScale;
            Time.timeNow += Time.delta;

            SceneManager.ActivatePendingLoads();

            if (Time.delta > 0)
            {
                // FixedUpdate runs exactly once per frame here, with Time.deltaTime equal to the
                // frame's scaled step; Unity runs it on a fixed timestep, zero or several times
                // per frame, and reports fixedDeltaTime as deltaTime inside it.
                CallOnLive("FixedUpdate", true);
                Triggers();
            }
            // Start comes after this frame's FixedUpdate, and CallOnLive skips behaviours not yet
            // started, so a new behaviour first gets FixedUpdate one frame after Start; in Unity's
            // order, Start runs before the first FixedUpdate.
            StartNew();
            RunInvokes();
            CallOnLive("Update", true);
            RunScheduled();
            RunCoroutines();
            NavMeshAgent.MoveAll(Time.delta);
            CallOnLive("LateUpdate", true);
            RunDestroys();
        }

        // Frames of 1/60 s of unscaled time.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames; i++)
                Frame(1f / 60f);
        }

        // Runs action in a later frame once (scaled or unscaled) time >= now + delay.
        public static void Schedule(float delay, Action action, bool scaledTime = true)
        {
            scheduled.Add(new Scheduled
            {
                due = (scaledTime ? Time.time : Time.unscaledTime) + delay,
                scaled = scaledTime,
                frame = frame,
                action = action
            });
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> beforeWake)
        {
            return (GameObject)Clone(original, new Pose(position, rotation), beforeWake);
        }

        // A prefab root named name; build adds children and components and sets fields. It never wakes.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            BuildBlock outer = building;
            building = new BuildBlock { prefab = true };
            try
            {
                GameObject root = new GameObject(name);
                build?.Invoke(root);
                return root;
            }
            finally
            {
                building = outer;
            }
        }

        // Destroys every object at once (no messages) and clears all engine state.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                MarkDestroyed(go);
            objects.Clear();
            building = null;
            invokes.Clear();
            coroutines.Clear();
            scheduled.Clear();
            destroys.Clear();
            touching.Clear();
            touchingOrder.Clear();
            frame = 0;
            Time.Reset();
            Random.Reset();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Shader.ResetGlobals();
            Audio.AudioMixerSnapshot.current = null;
            SceneManager.Reset();
            Resources.Reset();
        }

        // ---------------------------------------------------------------- objects and building

        // Stand-in only (asked for by the host): every object in the scenes, inactive ones too, in creation order.
        public static IEnumerable<GameObject> Objects { get { return LiveObjects(); } }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.asleep && !go.isPrefab)
                    yield return go;
        }

        internal static void Created(GameObject go)
        {
            if (building != null)
            {
                building.created.Add(go);
                go.asleep = true;
                go.isPrefab = building.prefab;
                go.sceneData = building.scene;
            }
            else
            {
                go.sceneData = SceneManager.ActiveSceneData();
            }
            objects.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.attachedTo = go;
            go.components.Add(c);
        }

        // Builds a scene: objects made in build belong to it and wake, in creation order, once it returns.
        internal static void BuildScene(SceneData scene, Action build)
        {
            BuildBlock outer = building;
            BuildBlock block = new BuildBlock { scene = scene };
            building = block;
            try
            {
                build?.Invoke();
            }
            finally
            {
                building = outer;
            }
            Finish(block, outer);
        }

        static void Finish(BuildBlock block, BuildBlock outer)
        {
            if (outer != null)
            {
                outer.created.AddRange(block.created);
                return;
            }
            if (block.prefab)
                return;
            foreach (GameObject go in block.created)
                go.asleep = false;
            foreach (GameObject go in block.created)
                if (!go.destroyed && go.activeInHierarchy)
                    WakeComponents(go);
        }

        static void WakeComponents(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    break;
                if (c is Behaviour)
                    Wake((Behaviour)c);
            }
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.live)
                return;
            b.live = false;
            Call(b, "OnDisable");
        }

        internal static void WakeAdded(Component c)
        {
            if (c is Behaviour && !c.attachedTo.asleep && !c.attachedTo.destroyed && c.attachedTo.activeInHierarchy)
                Wake((Behaviour)c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || b.gameObject.asleep)
                return;
            if (b.enabled)
                Wake(b);
            else
                Sleep(b);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeFlag == value || go.destroyed)
                return;
            bool was = go.activeInHierarchy;
            go.activeFlag = value;
            ActivityChanged(go, was);
        }

        static void ActivityChanged(GameObject go, bool was)
        {
            if (go.asleep)
                return;
            bool now = go.activeInHierarchy;
            if (!was && now)
                Activate(go);
            else if (was && !now)
                Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
                return;
            WakeComponents(go);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeFlag)
                    Activate(child.gameObject);
        }

        // Coroutines stop when the object goes inactive; Invokes keep running.
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour)
                    Sleep((Behaviour)c);
                if (c is MonoBehaviour)
                    StopCoroutines((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeFlag)
                    Deactivate(child.gameObject);
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (t.parentTransform == parent)
                return;
            bool was = t.gameObject.activeInHierarchy;
            Vector3 pos = t.position;
            Quaternion rot = t.rotation;
            Vector3 scale = t.lossyScale;
            if (t.parentTransform != null)
                t.parentTransform.children.Remove(t);
            t.parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(t);
                t.gameObject.sceneData = parent.gameObject.sceneData;
            }
            if (worldPositionStays)
            {
                t.position = pos;
                t.rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                t.localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
            }
            ActivityChanged(t.gameObject, was);
        }

        // ---------------------------------------------------------------- Instantiate

        // Deep clone: children, components (fields copied, references into the clone re-pointed), woken unless built inside a block.
        internal static Object Clone(Object original, Pose? pose, Action<GameObject> beforeWake)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;

            BuildBlock outer = building;
            BuildBlock block = new BuildBlock
            {
                prefab = outer != null && outer.prefab,
                scene = outer != null ? outer.scene : SceneManager.ActiveSceneData()
            };
            building = block;
            GameObject clone;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            try
            {
                List<(Component, Component)> pairs = new List<(Component, Component)>();
                clone = CloneTree(source, map, pairs);
                clone.name = source.name + "(Clone)";
                clone.transform.localPos = pose.HasValue ? pose.Value.position : source.transform.position;
                clone.transform.localRot = pose.HasValue ? pose.Value.rotation : source.transform.rotation;
                foreach ((Component from, Component to) in pairs)
                    CopyFields(from, to, map);
                beforeWake?.Invoke(clone);
            }
            finally
            {
                building = outer;
            }
            Finish(block, outer);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeFlag = source.activeFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPos = source.transform.localPos;
            go.transform.localRot = source.transform.localRot;
            go.transform.localScl = source.transform.localScl;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>
        /// Copies every instance field not marked NonSerialized, including private fields without
        /// SerializeField, readonly fields and dictionaries; Unity copies only what it serializes
        /// (public or SerializeField fields of serializable types) and leaves the rest at their
        /// initial values in the clone.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!Attribute.IsDefined(f, typeof(NonSerializedAttribute)))
                        f.SetValue(to, Repoint(f.GetValue(from), map));
        }

        /// <summary>
        /// Arrays and List&lt;T&gt; get fresh copies with repointed items, but any other reference,
        /// such as an instance of a plain class, is shared by the original and the clone; Unity
        /// gives the clone its own copy of each Serializable class value.
        /// </summary>
        static object Repoint(object value, Dictionary<Object, Object> map)
        {
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(source.GetType().GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(Repoint(source.GetValue(i), map), i);
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in source)
                    copy.Add(Repoint(item, map));
                return copy;
            }
            return value;
        }

        // ---------------------------------------------------------------- Destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null)
                return;
            destroys.Add(new PendingDestroy { target = obj, due = Time.time + delay });
        }

        static void RunDestroys()
        {
            while (true)
            {
                PendingDestroy next = destroys.Find(d => d.due <= Time.time);
                if (next == null)
                    return;
                destroys.Remove(next);
                DestroyNow(next.target);
            }
        }

        /// <summary>
        /// A Transform passed here is skipped without any message, while Unity refuses and logs an
        /// error saying to destroy the GameObject instead.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour)
                            Sleep((Behaviour)c);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour && ((Behaviour)c).awoken && !c.destroyed)
                            Call(c, "OnDestroy");
                if (go.transform.parentTransform != null)
                    go.transform.parentTransform.children.Remove(go.transform);
                go.transform.parentTransform = null;
                foreach (GameObject g in tree)
                    MarkDestroyed(g);
            }
            else if (obj is Transform)
            {
                // A Transform goes only with its GameObject.
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                if (c is Behaviour)
                {
                    Sleep((Behaviour)c);
                    if (((Behaviour)c).awoken)
                        Call(c, "OnDestroy");
                }
                c.destroyed = true;
                c.attachedTo.components.Remove(c);
                Forget(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
                CollectTree(child.gameObject, tree);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                Forget(c);
            }
            objects.Remove(go);
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour)
            {
                CancelInvoke((MonoBehaviour)c, null);
                StopCoroutines((MonoBehaviour)c);
            }
        }

        // Destroys every object, with OnDisable and OnDestroy (a single-mode scene load).
        internal static void DestroyAll()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isPrefab && go.transform.parentTransform == null)
                    DestroyNow(go);
        }

        // ---------------------------------------------------------------- messages

        static Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods with that name on the type or its bases, any visibility.
        static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (methodCache.TryGetValue((type, name), out found))
                return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                        list.Add(m);
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        static MethodInfo Method(Type type, string name, int parameters)
        {
            foreach (MethodInfo m in Methods(type, name))
                if (m.GetParameters().Length == parameters)
                    return m;
            return null;
        }

        internal static bool Has(Component c, string name) { return Methods(c.GetType(), name).Length > 0; }

        static void Call(Component c, string name)
        {
            MethodInfo m = Method(c.GetType(), name, 0);
            if (m != null)
                Invoke(c, m, null);
        }

        static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(c, args);
                // Any message method that returns IEnumerator is started as a coroutine here,
                // Update and FixedUpdate included; Unity allows this for Start but reports an
                // error for Update-style methods.
                if (result is IEnumerator && c is MonoBehaviour)
                    StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.Error.WriteLine(inner.GetType().Name + " in " + c.GetType().Name + "." + m.Name + ": " + inner.Message);
            }
        }

        // To every component of the object that has the method; a method without parameters takes no argument.
        internal static void SendMessage(GameObject go, string name, bool hasArg, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = hasArg ? Method(c.GetType(), name, 1) : null;
                if (m != null)
                {
                    Invoke(c, m, new object[] { arg });
                    continue;
                }
                m = Method(c.GetType(), name, 0);
                if (m != null)
                    Invoke(c, m, null);
            }
        }

        // Trigger messages reach disabled components too.
        static void SendTrigger(GameObject go, string name, Collider other)
        {
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = Method(c.GetType(), name, 1);
                if (m != null && !c.destroyed)
                    Invoke(c, m, new object[] { other });
            }
        }

        static List<Behaviour> LiveBehaviours(string message)
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components)
                    if (c is Behaviour && ((Behaviour)c).live && Has(c, message))
                        list.Add((Behaviour)c);
            return list;
        }

        static void CallOnLive(string message, bool startedOnly)
        {
            foreach (Behaviour b in LiveBehaviours(message))
                if (b.live && !b.destroyed && (b.started || !startedOnly))
                    Call(b, message);
        }

        static void StartNew()
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.live && !b.started && !b.destroyed)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
        }

        // ---------------------------------------------------------------- triggers

        // Each pair of enabled colliders on live objects, one of them a trigger, whose bounds overlap.
        static void Triggers()
        {
            // Overlap is tested on axis-aligned bounds only, and no Rigidbody is needed; Unity
            // tests the actual collider shapes and sends trigger messages only when at least one
            // of the two colliders has a Rigidbody.
            List<Collider> colliders = new List<Collider>();
            List<Bounds> bounds = new List<Bounds>();
            foreach (GameObject go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider && ((Collider)c).enabled)
                        {
                            colliders.Add((Collider)c);
                            bounds.Add(((Collider)c).bounds);
                        }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> ordered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (!colliders[i].isTrigger)
                    continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (i == j || a.gameObject == b.gameObject || (b.isTrigger && j < i) || !bounds[i].Intersects(bounds[j]))
                        continue;
                    (Collider, Collider) pair = a.id < b.id ? (a, b) : (b, a);
                    if (now.Add(pair))
                        ordered.Add(pair);
                }
            }

            foreach ((Collider a, Collider b) in ordered)
            {
                string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                SendTrigger(a.gameObject, message, b);
                SendTrigger(b.gameObject, message, a);
            }
            foreach ((Collider a, Collider b) in touchingOrder)
            {
                if (now.Contains((a, b)))
                    continue;
                // Pairs that ended because a collider went away (disabled, inactive, destroyed) end silently.
                if (IsLiveCollider(a) && IsLiveCollider(b))
                {
                    SendTrigger(a.gameObject, "OnTriggerExit", b);
                    SendTrigger(b.gameObject, "OnTriggerExit", a);
                }
            }
            touching = now;
            touchingOrder = ordered;
        }

        static bool IsLiveCollider(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.asleep;
        }

        // ---------------------------------------------------------------- Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (e.target == (object)target && (method == null || e.method == method))
                    e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        // Due Invokes run in order of due time, at most once a frame each, before Update: one made in Awake,
        // OnEnable or Start runs before the object's first Update, one made in Update before the next.
        static void RunInvokes()
        {
            List<InvokeEntry> due = invokes.FindAll(e => e.due <= Time.time);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (InvokeEntry e in due)
            {
                if (e.cancelled)
                    continue;
                if (e.repeat >= 0)
                    e.due += e.repeat;
                else
                {
                    e.cancelled = true;
                    invokes.Remove(e);
                }
                if (!e.target.destroyed)
                {
                    // A name with no parameterless method is skipped silently here; Unity logs an
                    // error that the method couldn't be called.
                    MethodInfo m = Method(e.target.GetType(), e.method, 0);
                    if (m != null)
                        Invoke(e.target, m, null);
                }
            }
        }

        static void RunScheduled()
        {
            List<Scheduled> due = scheduled.FindAll(s => s.frame < frame && (s.scaled ? Time.time : Time.unscaledTime) >= s.due);
            foreach (Scheduled s in due)
            {
                scheduled.Remove(s);
                try
                {
                    s.action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.GetType().Name + " in a scheduled action: " + e.Message);
                }
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive.");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner)
                    co.done = true;
            coroutines.RemoveAll(co => co.done);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.GetType().Name + " in coroutine of " + co.owner.GetType().Name + ": " + e.Message);
                    co.done = true;
                    coroutines.Remove(co);
                    return;
                }
                if (co.done)
                    return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        coroutines.Remove(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                co.waitingFor = y;
                co.yieldFrame = frame;
                if (y is WaitForSeconds)
                    co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.yieldFrame >= frame)
                return false;
            object w = co.waitingFor;
            if (w is WaitForSeconds)
                return Time.time >= co.resumeTime;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            if (w is Coroutine)
                return ((Coroutine)w).done;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && Ready(co))
                    Step(co);
        }
    }
}
