// Stand-in for the Unity engine, written from what the game calls: the host's frame loop
// (messages, coroutines, destroys, time, input), Instantiate's copy of serialized fields, and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    /// <summary>
    /// The host's part, which Unity has no API for: the start and the tests drive the engine
    /// through it; the game never calls it.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        internal static double time;
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static double fixedTime;
        static int frame;

        public static bool QuitRequested { get; internal set; }
        public static bool BillingPays { get; set; }
        public static ShowResult AdResult { get; set; } = ShowResult.Skipped;

        #region Host calls

        public static void Step(float _deltaTime)
        {
            frame++;
            Time.deltaTime = _deltaTime;
            Input.down = Input.pending;
            Input.pending = false;
            for (fixedTime += _deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics.Triggers();
                Time.deltaTime = _deltaTime;
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awoken && !b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Send("Update");
            RunCoroutines();
            Send("LateUpdate");
            foreach (var d in doomed.ToArray())
            {
                if (d.due > time + 1e-5) continue;
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
            time += _deltaTime;
            Input.down = false;
        }

        /// <summary>
        /// The object and its children leave the scene: they keep their active flags but get no
        /// messages and are not found by FindObjectOfType.
        /// </summary>
        public static void MarkPrefab(GameObject _go)
        {
            _go.prefab = true;
            foreach (Transform t in _go.transform.children) MarkPrefab(t.go);
        }

        public static void RegisterResource(string _path, Object _asset) => Resources.assets.Add((_path, _asset));
        public static void SetLayerName(int _layer, string _name) => layers[_name] = _layer;
        public static void SetScreen(int _width, int _height) { Screen.width = _width; Screen.height = _height; }
        public static void Tap(Vector2 _screenPoint) { Input.pending = true; Input.mousePosition = new Vector3(_screenPoint.x, _screenPoint.y, 0f); }

        public static void SetDataPath(string _path)
        {
            Application.persistentDataPath = _path;
            PlayerPrefs.store = null;
        }

        /// <summary>
        /// Everything but the layer names, which the game reads once into statics.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            coroutines.Clear();
            doomed.Clear();
            Resources.assets.Clear();
            Physics.touching.Clear();
            time = fixedTime = 0;
            frame = 0;
            Time.deltaTime = 0f;
            Input.pending = Input.down = false;
            Input.mousePosition = Vector3.zero;
            SetDataPath(null);
            SetScreen(1080, 1920);
            Application.targetFrameRate = -1;
            QuitRequested = BillingPays = false;
            AdResult = ShowResult.Skipped;
        }

        #endregion

        #region Messages

        static bool Live(MonoBehaviour b) => !b.destroyed && !b.go.prefab && b.isActiveAndEnabled;

        static void Send(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Live(b)) Call(b, message);
        }

        /// <summary>
        /// Messages are found by name, private or public, down to the first base class that has one.
        /// An exception is logged and the frame goes on, as in the engine.
        /// </summary>
        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[(type, message)] = method;
            }
            try { method?.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void ActivityChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now && !was) Wake(g);
            if (was && !now)
                foreach (Coroutine c in coroutines)
                    if (!c.owner.go.activeInHierarchy) c.done = true;
        }

        static void Wake(GameObject g)
        {
            if (g.prefab || g.destroyed) return;
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed && g.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform t in g.transform.children.ToArray())
                if (t.go.activeInHierarchy) Wake(t.go);
        }

        internal static Component Add(GameObject g, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in r.types)
                    if (g.Find(t) is null) Add(g, t);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(g, c);
            FillLists(c);
            if (c is MonoBehaviour b && g.activeInHierarchy && !g.prefab)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            return c;
        }

        /// <summary>
        /// Only the game's behaviours are scheduled: the engine's own have no messages.
        /// </summary>
        static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour b && b.GetType().Assembly != typeof(EngineHost).Assembly) behaviours.Add(b);
            if (c is Collider k) colliders.Add(k);
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (b.destroyed || b.go.prefab || !b.go.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: '" + b.name + "' is not active in the scene; the coroutine is not started.");
                return null;
            }
            Coroutine c = new Coroutine { owner = b, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = frame;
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
                Debug.LogError(e);
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
        }

        /// <summary>
        /// Resumed after Update, never in the frame where a coroutine last ran.
        /// </summary>
        static void RunCoroutines()
        {
            // A yielded Coroutine, IEnumerator or any other value apart from WaitForSeconds and
            // CustomYieldInstruction only waits for the next frame here. Unity waits for a yielded
            // Coroutine or nested IEnumerator to finish before resuming.
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || c.owner.go.prefab || !c.owner.go.activeInHierarchy) c.done = true;
                else if (c.frame < frame
                    && !(c.wait is WaitForSeconds && time < c.until - 1e-5)
                    && !(c.wait is CustomYieldInstruction y && y.keepWaiting))
                    Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        #endregion

        #region Destroy

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) doomed.Add((obj, time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.go);
                foreach (Component c in g.components) Forget(c);
                g.transform.parentT?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                c.go.components.Remove(c);
                Forget(c);
            }
        }

        /// <summary>
        /// No OnDestroy message is sent to a behaviour when it is removed, unlike Unity, which
        /// calls OnDestroy on each destroyed behaviour that had been awoken.
        /// </summary>
        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Collider k) colliders.Remove(k);
            if (!(c is MonoBehaviour b)) return;
            behaviours.Remove(b);
            foreach (Coroutine r in coroutines)
                if (ReferenceEquals(r.owner, b)) r.done = true;
        }

        #endregion

        #region Instantiate

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation, bool local) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).go;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = Copy(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);

            Transform t = root.transform, s = source.transform;
            if (parent)
            {
                t.parentT = parent;
                parent.children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (!local)
            {
                t.localPosition = s.position;
                t.localRotation = s.rotation;
            }
            Wake(root);
            return (T)map[original];
        }

        /// <summary>
        /// Makes the objects and components, unwoken, and pairs each original with its copy.
        /// </summary>
        static GameObject Copy(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform s = source.transform;
            GameObject g = new GameObject(source.name, s is RectTransform) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            g.transform.localPosition = s.localPosition;
            g.transform.localRotation = s.localRotation;
            g.transform.localScale = s.localScale;
            map[source] = g;
            foreach (Component c in source.components)
            {
                Component d = g.transform;
                if (!(c is Transform))
                {
                    d = (Component)Activator.CreateInstance(c.GetType(), true);
                    Attach(g, d);
                }
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in s.children)
            {
                Transform k = Copy(child.go, map, pairs).transform;
                k.parentT = g.transform;
                g.transform.children.Add(k);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        /// <summary>
        /// Objects inside the copied hierarchy are pointed at their copies; other objects (assets,
        /// outside objects) are kept; lists, arrays and serializable classes are copied deep.
        /// </summary>
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field of a serializable class stays null in the copy. Unity's serializer
                // does not keep null for custom classes and gives the copy a new instance instead.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _: return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    IList list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(CopyValue(item, map));
                    return list;
            }
            if (value.GetType().IsValueType) return value;
            object instance = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, instance, map);
            return instance;
        }

        /// <summary>
        /// The fields the engine's serializer keeps: in the game's classes the public and
        /// [SerializeField] ones, in the engine's own every one, never static, readonly or
        /// [NonSerialized], and only of types it can store. Transform's pose is copied apart.
        /// </summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType))
                        list.Add(f);
            }
            return fields[type] = list.ToArray();
        }

        static bool Storable(Type t)
        {
            // Collections of collections, such as int[][] or List<List<int>>, pass this check and
            // are copied. Unity's serializer does not store nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Storable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t)
                    && (t.IsValueType && t.Assembly == typeof(Object).Assembly || t.IsSerializable);
        }

        /// <summary>
        /// The serializer never leaves a list or array field null.
        /// </summary>
        internal static void FillLists(object o)
        {
            // Only arrays and lists are filled here. Null fields of serializable classes are left
            // null, whereas Unity's serializer creates them.
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) == null && (t.IsArray || t.IsGenericType))
                    f.SetValue(o, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
            }
        }

        #endregion
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)EngineHost.time;
        /// <summary>
        /// This is fixed at Unity's default of 0.02 and cannot be set. Unity lets the fixed step be
        /// changed.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        internal static bool pending, down;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 ever reports down, and only in the frame after a host Tap. Any other
        /// button always gives false, unlike Unity, which reads real input for each button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }

    public static class Resources
    {
        internal static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => Find(path, systemTypeInstance, false).FirstOrDefault();
        public static Object[] LoadAll(string path, Type systemTypeInstance) => Find(path, systemTypeInstance, true).ToArray();
        public static T[] LoadAll<T>(string path) where T : Object => Find(path, typeof(T), true).Cast<T>().ToArray();

        /// <summary>
        /// A folder path takes what lies under it; a component type is looked for on GameObjects.
        /// </summary>
        static IEnumerable<Object> Find(string path, Type type, bool all)
        {
            string folder = path.TrimEnd('/');
            foreach (var (p, asset) in assets)
            {
                if (p != folder && !(all && (folder.Length == 0 || p.StartsWith(folder + "/")))) continue;
                if (type.IsInstanceOfType(asset)) yield return asset;
                else if (asset is GameObject g && g.Find(type) is Component c) yield return c;
            }
        }
    }
}
