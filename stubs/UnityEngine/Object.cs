// Stand-in for the Unity engine's object model (UnityEngine): Object with the engine's null rules,
// GameObject, Component, Behaviour and MonoBehaviour, with messages sent by reflection and copies
// made by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name, while Unity's ToString adds the object's type in brackets after it.
        /// </summary>
        public override string ToString() => name;

        // The game destroys whole objects only.
        public static void Destroy(Object o) => ((GameObject)o).DestroyTree();

        // The live components of a type on active objects, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.alive && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToArray();

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            // Marks the root of whatever tree the object is in, so a call on a child keeps its
            // whole tree; Unity applies DontDestroyOnLoad only to root objects and warns
            // otherwise.
            go.transform.root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject or a Component can be copied here, as any other Object fails this
            // cast, whereas Unity also clones assets such as materials.
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component c && c is not Transform) CopyFields(c, (Component)pair.Value, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Wake();
            return (T)map[original];
        }

        // Fields are copied as they stand; a reference to an object inside the copied tree (or an
        // array of them) is pointed at its copy.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Every instance field is copied, private and unserialized ones too, while Unity
            // copies only the fields it serializes.
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (value is Object o && o is not null && map.TryGetValue(o, out Object mapped)) value = mapped;
                    else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        var copied = (Array)array.Clone();
                        for (int i = 0; i < copied.Length; i++)
                            if (copied.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copied.SetValue(m, i);
                        value = copied;
                    }
                    f.SetValue(to, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, prefab;
        bool active = true;
        public int layer;

        // As in the engine, naming typeof(RectTransform) gives the object a RectTransform.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Among the listed types only RectTransform is looked at; Unity also adds every other
            // listed component, which this stub ignores.
            Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.Created(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool alive => !destroyed && !prefab;

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);

        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Add(new T());
            Engine.Wake(c);
            return c;
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// The whole name is compared, so a path with slashes finds nothing here, while Unity's
        /// Find walks such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.alive && g.name == name && g.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active != value) ChangeActive(() => active = value);
        }

        // Runs a change, then tells each object whose place in the active hierarchy it changed.
        internal void ChangeActive(Action change)
        {
            var before = transform.Tree().Select(t => t.gameObject.activeInHierarchy).ToList();
            change();
            int i = 0;
            foreach (Transform t in transform.Tree().ToList())
                if (before[i++] != t.gameObject.activeInHierarchy) t.gameObject.HierarchyChanged(t.gameObject.activeInHierarchy);
        }

        void HierarchyChanged(bool nowActive)
        {
            if (!alive) return;
            foreach (Component c in components.ToList()) c.SetActiveState(nowActive);
        }

        // Sends Awake and OnEnable to a new tree's components, parents first, in creation order.
        internal void Wake()
        {
            foreach (Transform t in transform.Tree().ToList())
                foreach (Component c in t.gameObject.components.ToList()) Engine.Wake(c);
        }

        /// <summary>
        /// Takes effect at once and sends OnDisable but never OnDestroy, while Unity delays
        /// destruction to the end of the frame and calls OnDestroy.
        /// </summary>
        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (Transform t in transform.Tree().Reverse().ToList())
            {
                if (t.gameObject.activeInHierarchy) foreach (Component c in t.gameObject.components) c.SetActiveState(false);
                foreach (Component c in t.gameObject.components) c.destroyed = true;
                t.gameObject.destroyed = true;
            }
            transform.parent?.children.Remove(transform);
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            copy.layer = layer;
            copy.active = active;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyFrom(transform, parent);
            foreach (Component c in components.Skip(1))
                map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in transform.children) child.gameObject.CopyTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal bool awoken;

        // Called when the component's object enters or leaves the active hierarchy.
        internal virtual void SetActiveState(bool nowActive) { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy && !destroyed;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy && gameObject.alive) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        internal override void SetActiveState(bool nowActive)
        {
            if (!gameObject.alive) return;
            if (nowActive) Engine.Wake(this);
            else
            {
                if (awoken && isEnabled) Engine.Send(this, "OnDisable");
                if (this is MonoBehaviour m) Engine.StopAll(m);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.Method(GetType(), methodName, value == null ? 0 : 1);
            return Engine.Start(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }

        public void StopCoroutine(string methodName) => Engine.Stop(this, methodName);
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string name;
        internal bool done;
        internal object wait;
        internal int waitStep;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
