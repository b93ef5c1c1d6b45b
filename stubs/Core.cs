// Stand-in for Unity: objects, game objects, components, transforms and the serialization rules that the game's scripts rely on.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [System.NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position, rotation);

        // Copies the original's game object with its components and children; references inside the copied hierarchy point to the copies
        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = CopyHierarchy(root, parent, map);
            foreach (var pair in map.Where(pair => pair.Key is Component))
                Serialization.CopyFields(pair.Key, pair.Value, map);
            copy.name = root.name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            EngineLoop.Awake(copy);
            return (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            copy.transform.SetParent(parent, false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
                map[component] = copy.AddComponent(component.GetType(), false);
            foreach (Transform child in original.transform)
                CopyHierarchy(child.gameObject, copy.transform, map);
            return copy;
        }

        // Takes effect at the end of the frame
        public static void Destroy(Object obj) => EngineLoop.pendingDestroys.Add(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            else if (obj is GameObject gameObject)
                gameObject.transform.SetParent(null, false);
            MarkDestroyed(obj);
        }

        static void MarkDestroyed(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject.components)
                    component.destroyed = true;
                foreach (Transform child in gameObject.transform)
                    MarkDestroyed(child.gameObject);
            }
        }

        public static T FindObjectOfType<T>() where T : Object => EngineLoop.Active<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        [System.NonSerialized] internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform), false);
            EngineLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T), true);

        internal Component AddComponent(System.Type type, bool initialize)
        {
            var component = (Component)System.Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            if (initialize)
            {
                Serialization.FillDefaults(component);
                EngineLoop.Awake(this);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            EngineLoop.Awake(this);
        }
    }

    public class Component : Object
    {
        [System.NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();

        /// <summary>
        /// Active state plays no part here, unlike Unity, whose default for this method skips
        /// components on inactive game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default;
        }
    }

    // Keeps a local position under its parent; the parents' rotation and scale are left out
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] Transform parentTransform;
        [System.NonSerialized] readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform parent => parentTransform;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
                position = world;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        [System.NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)System.Activator.CreateInstance(typeof(T), true);
            Serialization.FillDefaults(instance);
            return instance;
        }
    }

    // What Unity's serializer does to the scripts' fields
    static class Serialization
    {
        static IEnumerable<FieldInfo> Fields(System.Type type)
        {
            for (; type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsDefined(typeof(System.NonSerializedAttribute)))
                        yield return field;
        }

        // A [Serializable] class or struct of the game's or of the engine, such as UnityEvent
        static bool IsSerializableType(System.Type type) =>
            type.IsDefined(typeof(System.SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !type.IsEnum;

        // Gives every serialized field of a [Serializable] type a new instance, as the Inspector does
        internal static void FillDefaults(object target)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !IsSerializableType(field.FieldType))
                    continue;
                object value = field.GetValue(target) ?? System.Activator.CreateInstance(field.FieldType, true);
                FillDefaults(value);
                field.SetValue(target, value);
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // Every field not marked NonSerialized is copied, private ones included, unlike
            // Unity's Instantiate, which carries over only serialized fields. Lists and arrays
            // come from the system assembly, so CopyValue hands them back as they are and the copy
            // shares them; Unity copies serialized arrays and lists instead.
            foreach (FieldInfo field in Fields(from.GetType()))
                field.SetValue(to, CopyValue(field.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object reference)
                return map.TryGetValue(reference, out Object copy) ? copy : reference;
            if (value == null || !IsSerializableType(value.GetType()))
                return value;
            object clone = value.GetType().IsValueType ? value : typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
