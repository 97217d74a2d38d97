// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject, Transform, Resources, Application and Time.
// Unity is the host and does not run here; this holds only what the scripts and Host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
/// <summary>
/// A destroyed object's Equals(null) is false here, because it compares references only, while
/// Unity's Equals uses the same destroyed-counts-as-null test as ==.
/// </summary>
public class Object {
    internal bool m_Destroyed;

    public virtual string name { get; set; } = "";

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b) {
        bool aNull = a is null || a.m_Destroyed;
        bool bNull = b is null || b.m_Destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object obj) => obj != null;
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => $"{name} ({GetType().Name})";

    /// <summary>
    /// Clones the whole tree of the original's GameObject. Fields that refer to an object inside the
    /// tree are pointed at its clone; references outside it stay.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object {
        var map = new Dictionary<Object, Object>();
        GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
        GameObject clone = CloneTree(root, null, map);
        clone.name = root.name + "(Clone)";
        foreach (var pair in map) {
            if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
        }
        Behaviour.Refresh(clone);
        return (T)map[original];
    }

    static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
        var clone = new GameObject(source.name) { m_Active = source.m_Active };
        Transform from = source.transform, to = clone.transform;
        map[source] = clone;
        map[from] = to;
        to.m_Parent = parent;
        parent?.m_Children.Add(to);
        to.localPosition = from.localPosition;
        to.localRotation = from.localRotation;
        to.localScale = from.localScale;
        foreach (var component in source.m_Components.Skip(1)) {
            var copy = (Component)Activator.CreateInstance(component.GetType());
            copy.m_GameObject = clone;
            clone.m_Components.Add(copy);
            map[component] = copy;
        }
        foreach (var child in from.m_Children) CloneTree(child.gameObject, to, map);
        return clone;
    }

    static void CopyFields(Component from, Object to, Dictionary<Object, Object> map) {
        foreach (var field in SerializedFields(from.GetType())) field.SetValue(to, Remap(field.GetValue(from), map));
        if (from is Behaviour behaviour) ((Behaviour)to).m_Enabled = behaviour.m_Enabled;
    }

    // The fields that Unity serializes: public ones and those marked SerializeField.
    static IEnumerable<FieldInfo> SerializedFields(Type type) {
        for (; type != typeof(Behaviour) && type != typeof(Component) && type != typeof(ScriptableObject); type = type.BaseType) {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute))) yield return field;
            }
        }
    }

    // As Unity does for a new component or asset, serialized strings, arrays and lists left null
    // are made empty.
    internal static void FillSerializedFields(Object obj) {
        foreach (var field in SerializedFields(obj.GetType())) {
            var type = field.FieldType;
            if (field.GetValue(obj) != null) continue;
            if (type == typeof(string)) field.SetValue(obj, "");
            else if (type.IsArray) field.SetValue(obj, Array.CreateInstance(type.GetElementType(), 0));
            else if (type.IsGenericType && typeof(IList).IsAssignableFrom(type)) field.SetValue(obj, Activator.CreateInstance(type));
        }
    }

    static object Remap(object value, Dictionary<Object, Object> map) {
        switch (value) {
            case Object obj:
                return map.TryGetValue(obj, out var clone) ? clone : obj;
            case Array array:
                var arrayCopy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
                return arrayCopy;
            case IList list when list.GetType().IsGenericType:
                var listCopy = (IList)Activator.CreateInstance(list.GetType());
                foreach (var item in list) listCopy.Add(Remap(item, map));
                return listCopy;
            default:
                return value;
        }
    }

    /// <summary>
    /// Runs OnDisable and OnDestroy (for a GameObject, on its children too); after that the object
    /// counts as null.
    /// </summary>
    public static void Destroy(Object obj) {
        // Unity defers Destroy until after the current frame's update, so there the object still
        // compares non-null for the rest of that frame; this stub tears it down and marks it
        // destroyed before returning.
        if (obj == null) return;
        if (obj is GameObject gameObject) {
            gameObject.transform.m_Parent?.m_Children.Remove(gameObject.transform);
            gameObject.DestroyTree();
        }
        else if (obj is Component component) {
            (component as Behaviour)?.TearDown();
            component.gameObject.m_Components.Remove(component);
        }
        obj.m_Destroyed = true;
    }

    /// <summary>
    /// An empty body here: Unity keeps the target alive across scene loads, while this stub does
    /// nothing with it.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) {
    }
}

public sealed class GameObject : Object {
    // Every GameObject that is not destroyed, scene objects and prefab assets alike.
    internal static readonly List<GameObject> s_Objects = new List<GameObject>();

    internal readonly List<Component> m_Components = new List<Component>();
    internal bool m_Active = true;
    internal bool m_IsAsset;

    public GameObject(string name) {
        this.name = name;
        m_Components.Add(new Transform { m_GameObject = this });
        s_Objects.Add(this);
    }

    public Transform transform => (Transform)m_Components[0];
    public bool activeSelf => m_Active;
    public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    internal bool isInScene => !m_Destroyed && !transform.root.gameObject.m_IsAsset;

    public void SetActive(bool value) {
        if (m_Active == value) return;
        m_Active = value;
        Behaviour.Refresh(this);
    }

    // The first active scene object of that name, else null.
    public static GameObject Find(string name) => s_Objects.FirstOrDefault(gameObject => gameObject.isInScene && gameObject.activeInHierarchy && gameObject.name == name);

    public T AddComponent<T>() where T : Component {
        var component = (T)Activator.CreateInstance(typeof(T));
        component.m_GameObject = this;
        FillSerializedFields(component);
        m_Components.Add(component);
        Behaviour.Refresh(this);
        return component;
    }

    public T GetComponent<T>() {
        foreach (var component in m_Components) {
            if (component is T found) return found;
        }
        return default(T);
    }

    internal void DestroyTree() {
        foreach (var behaviour in m_Components.OfType<Behaviour>().ToArray()) behaviour.TearDown();
        foreach (var child in transform.m_Children.ToArray()) child.gameObject.DestroyTree();
        foreach (var component in m_Components) component.m_Destroyed = true;
        m_Destroyed = true;
        s_Objects.Remove(this);
    }
}

public class Component : Object {
    internal GameObject m_GameObject;

    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject.transform;
    public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
}

public class Behaviour : Component {
    internal bool m_Enabled = true;
    internal bool m_Awoken;
    internal bool m_Started;
    // OnEnable has run and OnDisable has not run since.
    internal bool m_Live;

    public bool enabled {
        get => m_Enabled;
        set {
            if (m_Enabled == value) return;
            m_Enabled = value;
            Refresh(gameObject);
        }
    }

    static bool RunsInEditMode(Type type) => type.IsDefined(typeof(ExecuteInEditMode), true) || type.IsDefined(typeof(ExecuteAlways), true);

    /// <summary>
    /// Calls Awake, OnEnable and OnDisable on the object and its children as their state, the play
    /// mode and ExecuteInEditMode/ExecuteAlways now require. Prefab assets get no calls.
    /// </summary>
    internal static void Refresh(GameObject gameObject) {
        foreach (var behaviour in gameObject.m_Components.OfType<Behaviour>().ToArray()) {
            bool runs = gameObject.isInScene && (Application.isPlaying || RunsInEditMode(behaviour.GetType()));
            if (runs && gameObject.activeInHierarchy && !behaviour.m_Awoken) {
                behaviour.m_Awoken = true;
                Host.Call(behaviour, "Awake");
            }
            bool live = runs && !behaviour.m_Destroyed && gameObject.activeInHierarchy && behaviour.m_Enabled;
            if (live != behaviour.m_Live) {
                behaviour.m_Live = live;
                Host.Call(behaviour, live ? "OnEnable" : "OnDisable");
            }
        }
        foreach (var child in gameObject.transform.m_Children.ToArray()) Refresh(child.gameObject);
    }

    internal void TearDown() {
        if (m_Live) {
            m_Live = false;
            Host.Call(this, "OnDisable");
        }
        if (m_Awoken) Host.Call(this, "OnDestroy");
        m_Destroyed = true;
    }
}

public class MonoBehaviour : Behaviour {
}

public class ScriptableObject : Object {
    public static T CreateInstance<T>() where T : ScriptableObject {
        var instance = Activator.CreateInstance<T>();
        FillSerializedFields(instance);
        Host.Call(instance, "Awake");
        Host.Call(instance, "OnEnable");
        return instance;
    }
}

public class Transform : Component {
    internal Transform m_Parent;
    internal readonly List<Transform> m_Children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent => m_Parent;
    public Transform root => m_Parent == null ? this : m_Parent.root;

    public Matrix4x4 localToWorldMatrix => (m_Parent == null ? Matrix4x4.identity : m_Parent.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);

    public Vector3 position {
        get => m_Parent == null ? localPosition : m_Parent.localToWorldMatrix.MultiplyPoint(localPosition);
        set => localPosition = m_Parent == null ? value : m_Parent.localToWorldMatrix.inverse.MultiplyPoint(value);
    }

    public Quaternion rotation {
        get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
        set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
    }

    /// <summary>
    /// With worldPositionStays, Unity keeps the world scale as well by adjusting localScale; this
    /// stub keeps only position and rotation and leaves localScale unchanged.
    /// </summary>
    public void SetParent(Transform parent, bool worldPositionStays = true) {
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        m_Parent?.m_Children.Remove(this);
        m_Parent = parent;
        parent?.m_Children.Add(this);
        if (worldPositionStays) {
            position = worldPosition;
            rotation = worldRotation;
        }
        Behaviour.Refresh(gameObject);
    }
}

public static class Resources {
    internal static readonly Dictionary<string, GameObject> s_Assets = new Dictionary<string, GameObject>();

    public static T Load<T>(string path) where T : Object {
        if (!s_Assets.TryGetValue(path, out var asset)) return null;
        return asset as T ?? asset.GetComponent<T>();
    }
}

public static class Application {
    public static bool isPlaying { get; internal set; }
}

public static class Time {
    /// <summary>
    /// A fixed sixtieth of a second here, while Unity reports the measured time of the last frame.
    /// </summary>
    public static float deltaTime => 1.0f / 60;
    /// <summary>
    /// A fixed 0.02 here, which is Unity's default, but Unity lets it be set and this stub has no
    /// setter.
    /// </summary>
    public static float fixedDeltaTime => 0.02f;
}
}
