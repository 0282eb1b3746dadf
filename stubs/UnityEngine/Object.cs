// Stand-in for Unity's UnityEngine: objects, components and the scene graph, with the calls that
// the game's scripts make. Not Unity; it behaves as Unity does where the scripts rely on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null and is false as a bool, as in Unity.
        private static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        /// <summary>
        /// Takes only a GameObject and no delay, whereas Unity's Destroy also takes components and
        /// assets and an optional delay. As in Unity, the object goes at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            Engine.doomed.Add(obj);
        }

        /// <summary>
        /// The rotation is ignored here; Unity applies it to the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Clone(original);
            copy.transform.Move(position - original.transform.position);
            Engine.roots.Add(copy);
            Engine.Wake(copy);
            return copy;
        }

        /// <summary>
        /// Here the copy keeps the template's world positions, whereas Unity treats the template's
        /// position as local to the new parent.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Engine.Clone(original);
            copy.transform.SetParent(parent);
            Engine.Wake(copy);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.Scene().SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        public override string ToString() => name;
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        // Templates are outside the scene, so they are never active.
        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            if (inScene)
            {
                Engine.roots.Add(this);
            }
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Attach(new T());
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unlike Unity's default, this also returns components on inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found == null)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        /// <summary>
        /// Unity also sends OnEnable and OnDisable on a switch; this stub sends neither.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            // An object switched on gets the Awake that it missed while it was off.
            Engine.Wake(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Transform parent { get; private set; }

        public void SetParent(Transform p)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else
            {
                Engine.roots.Add(gameObject);
            }
        }

        // Positions are world positions; a hierarchy moves as a whole.
        internal void Move(Vector3 by)
        {
            position = position + by;
            foreach (Transform child in children)
            {
                child.Move(by);
            }
        }

        /// <summary>
        /// This walks a copy of the child list, so reparenting during a loop doesn't disturb it,
        /// whereas Unity's enumerator reads the live children.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    /// <summary>
    /// Unlike Unity's, this has no enabled flag, so a single script can't be switched off.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    /// <summary>
    /// The engine's part: the loaded scene, the frame loop, life-cycle messages, end-of-frame
    /// destruction and scene loading. The player drives it.
    /// </summary>
    public static class Engine
    {
        public const float Step = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        private static bool loading;

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string sceneName, Action build) => scenes[sceneName] = build;

        /// <summary>Takes a built object out of the scene as a template for Instantiate.</summary>
        public static GameObject AsPrefab(GameObject go)
        {
            roots.Remove(go);
            return go;
        }

        public static void PressKey(KeyCode key) => pressed.Add(key);

        /// <summary>Clears everything, as a new run of the program starts.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray())
            {
                Kill(go);
            }
            doomed.Clear();
            pressed.Clear();
            pendingScene = null;
            QuitRequested = false;
            Time.timeScale = 1f;
        }

        /// <summary>
        /// One frame: Start where it is due, the player's input (as Unity's event system takes it
        /// after Start), Update, then end-of-frame destruction and scene loading.
        /// </summary>
        public static void Frame(Action input = null)
        {
            MonoBehaviour[] live = Scene().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && b.awoken && b.gameObject.activeInHierarchy && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            input?.Invoke();
            foreach (MonoBehaviour b in live)
            {
                if (b.started && b.gameObject.activeInHierarchy && !b.destroyed)
                {
                    Send(b, "Update");
                }
            }
            pressed.Clear();
            foreach (GameObject go in doomed.ToArray())
            {
                Kill(go);
            }
            doomed.Clear();
            if (pendingScene != null)
            {
                Load();
            }
        }

        private static void Load()
        {
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject go in roots.ToArray())
            {
                Kill(go);
            }
            // Awake waits until the whole scene is built and its fields are set.
            loading = true;
            scenes[sceneName]();
            loading = false;
            foreach (GameObject go in roots.ToArray())
            {
                Wake(go);
            }
        }

        /// <summary>The active objects of the scene in hierarchy order.</summary>
        public static IEnumerable<GameObject> Scene() => roots.ToArray().SelectMany(Tree);

        private static IEnumerable<GameObject> Tree(GameObject go)
        {
            if (!go.activeSelf || go.destroyed)
            {
                return Enumerable.Empty<GameObject>();
            }
            return go.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)).Prepend(go);
        }

        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (Transform child in go.transform)
            {
                Wake(child.gameObject);
            }
        }

        private static void Kill(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform)
            {
                Kill(child.gameObject);
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            go.transform.SetParent(null);
            roots.Remove(go);
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
        }

        public static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(b, message, args);
            }
        }

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>
        /// Copies a hierarchy out of the scene: each component anew with its public and serialized
        /// fields, references into the hierarchy pointed at the copy, run-time listeners left out.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
            {
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        {
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, false);
            copy.activeSelf = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in original.transform)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Events.UnityEventBase e:
                    // A UnityEvent field becomes a new, empty event, whereas Unity keeps its
                    // persistent listeners; run-time listeners are dropped in both.
                    return Activator.CreateInstance(e.GetType());
                case Object[] array:
                    var copy = (Object[])array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy[i] = (Object)Remap(copy[i], map);
                    }
                    return copy;
                // Other values are kept as they are, so a list or an array of non-Object values is
                // shared between template and copy, whereas Unity gives the copy its own.
                default:
                    return value;
            }
        }
    }
}
