// Stand-in for Unity's object model: Object, GameObject, Component and MonoBehaviour, with
// activation, the messages the engine sends (Awake, OnEnable, Start, Update, ...), Instantiate and
// Destroy. The scene's bookkeeping lives in Scene below; EngineLoop drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xDead = x is null || x.destroyed, yDead = y is null || y.destroyed;
            return xDead || yDead ? xDead && yDead : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is null ? destroyed : ReferenceEquals(this, other);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>Clones the object's tree under parent, keeping the original's local pose.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component) (Object) original).gameObject;
            var clone = Scene.Clone(source, parent);
            if (original is GameObject) return (T) (Object) clone;
            return (T) (Object) clone.components[source.components.IndexOf((Component) (Object) original)];
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Scene.Destroy(obj);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Scene.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isAsset;

        /// <summary>
        /// Any string is kept as the tag in this stub, while Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31 and logs an
        /// error for others.
        /// </summary>
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name, params Type[] components) : this(name,
            components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform), false)
        {
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        /// <summary>An asset (a loaded prefab) is a template: it is never in the scene and never wakes.</summary>
        internal GameObject(string name, Type transformType, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = (Transform) Activator.CreateInstance(transformType, true);
            transform.gameObject = this;
            this.components.Add(transform);
            if (!asset) Scene.Objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && !isAsset && activeSelf &&
                                         (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Scene.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // RequireComponent attributes on the type are not read here, so nothing else is added.
            // Unity also adds each required component the object does not have yet.
            var component = (Component) Activator.CreateInstance(type, true);
            Attach(component);
            Scene.Refresh(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (!isAsset && component is MonoBehaviour behaviour) Scene.Behaviours.Add(behaviour);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Includes this object; inactive objects are left out unless asked for.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Subtree(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
            {
                foreach (var item in child.gameObject.Subtree(includeInactive)) yield return item;
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Whether a behaviour gets messages follows only its object's activity in the hierarchy.
        /// This stub has no per-behaviour switch like Unity's MonoBehaviour.enabled.
        /// </summary>
        internal bool awoken, enabledState, started;
    }

    /// <summary>The stand-in's scene: every live object, the behaviours in creation order, the
    /// messages, cloning and the destroys that wait for the end of the frame.</summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> PendingDestroys = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Messages = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool IsLive(MonoBehaviour b) => !b.destroyed && b.enabledState;

        /// <summary>Awake once the object is first active in the hierarchy, then OnEnable; OnDisable
        /// when it stops being active.</summary>
        internal static void Refresh(Component component)
        {
            if (!(component is MonoBehaviour b) || b.destroyed) return;
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            var active = b.awoken && !b.destroyed && b.gameObject.activeInHierarchy;
            if (active == b.enabledState) return;
            b.enabledState = active;
            Send(b, active ? "OnEnable" : "OnDisable");
        }

        internal static void Sync(GameObject root)
        {
            foreach (var component in root.Subtree(true).SelectMany(g => g.components).ToArray())
            {
                Refresh(component);
            }
        }

        /// <summary>Calls the message method found by name at any access level, the most derived
        /// first; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var type = target.GetType();
            var key = (type, message, args.Length);
            if (!Messages.TryGetValue(key, out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                Messages[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(IsLive).ToArray()) Send(b, message, arg);
        }

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields((Component) pair.Key, (Component) pair.Value, map);
            }
            root.name = source.name + "(Clone)";
            root.transform.Attach(parent);
            Sync(root);
            return root;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform.GetType(), false)
            {
                tag = source.tag, layer = source.layer, activeSelf = source.activeSelf
            };
            source.transform.CopyPoseTo(clone.transform);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component) Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.Attach(clone.transform);
            }
            return clone;
        }

        /// <summary>Copies what Unity serializes: public or [SerializeField] fields of plain values,
        /// object references (pointed at the clone when they lead inside the cloned tree) and lists
        /// or arrays of those.</summary>
        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A public field marked [NonSerialized] is still copied here, while Unity
                    // leaves such a field out of the copy.
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !IsSerialized(field.FieldType)) continue;
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        /// <summary>
        /// Every struct passes this test, but a field of any other class type does not, so such a
        /// field keeps the value its constructor gave the clone. Unity copies a field of a
        /// [Serializable] class by value and skips structs that are neither built in nor
        /// [Serializable].
        /// </summary>
        private static bool IsSerialized(Type type) =>
            type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
            type.IsArray && IsSerialized(type.GetElementType()) ||
            type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && IsSerialized(type.GetGenericArguments()[0]);

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when !(value is string):
                    var newList = (IList) Activator.CreateInstance(list.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
                default:
                    return value;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !PendingDestroys.Contains(obj)) PendingDestroys.Add(obj);
        }

        internal static void FlushDestroys()
        {
            while (PendingDestroys.Count > 0)
            {
                var batch = PendingDestroys.ToArray();
                PendingDestroys.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        /// <summary>Destroys every object at once, for a clean start.</summary>
        internal static void Clear()
        {
            PendingDestroys.Clear();
            foreach (var root in Objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(root);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // Destroying a Transform here takes its whole object and subtree down. Unity refuses
            // to destroy a Transform and logs an error instead.
            if (obj is Transform || obj is GameObject)
            {
                var go = obj as GameObject ?? ((Component) obj).gameObject;
                var tree = go.Subtree(true).ToArray();
                foreach (var component in tree.SelectMany(g => g.components).ToArray()) Retire(component);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    foreach (var component in g.components) component.destroyed = true;
                    Objects.Remove(g);
                }
                go.transform.Attach(null);
            }
            else if (obj is Component component)
            {
                Retire(component);
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        private static void Retire(Component component)
        {
            if (!(component is MonoBehaviour b)) return;
            if (b.enabledState)
            {
                b.enabledState = false;
                Send(b, "OnDisable");
            }
            if (b.awoken) Send(b, "OnDestroy");
            Behaviours.Remove(b);
        }
    }
}
