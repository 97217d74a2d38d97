// Stand-in for the host program (the Unity editor or player that owns the scene and calls the
// scripts). Unity does not run here: this class does the host's part for the example and the tests.
// It switches play mode, runs frames, fixed steps and the gizmo pass, calls OnValidate, makes prefab
// assets and registers them for Resources.Load, runs a CustomPass, and keeps what was logged and drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Rendering.HighDefinition;

namespace UnityEngine {
public enum LogType { Error, Warning, Log }

/// <summary>
/// One draw call as it was made: its name, such as "Gizmos.DrawLine", and its arguments.
/// </summary>
public sealed record DrawCall(string Call, params object[] Args);

public static class Host {
    public static readonly List<(LogType type, string text)> Logged = new List<(LogType, string)>();
    public static readonly List<DrawCall> Drawn = new List<DrawCall>();

    static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

    /// <summary>
    /// Calls the parameterless method of that name, public or private, the most derived one.
    /// </summary>
    internal static void Call(object target, string method) {
        var key = (target.GetType(), method);
        if (!s_Methods.TryGetValue(key, out var info)) {
            for (var type = key.Item1; info == null && type != null; type = type.BaseType) {
                info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            }
            s_Methods[key] = info;
        }
        info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    internal static void Log(LogType type, object message) {
        Logged.Add((type, message?.ToString()));
        Console.WriteLine($"[{type}] {message}");
    }

    internal static void Record(string call, params object[] args) => Drawn.Add(new DrawCall(call, args));

    static IEnumerable<GameObject> Scene => GameObject.s_Objects.Where(gameObject => gameObject.isInScene).ToList();

    public static void SetPlaying(bool playing) {
        Application.isPlaying = playing;
        foreach (var gameObject in Scene.Where(gameObject => gameObject.transform.parent == null)) Behaviour.Refresh(gameObject);
    }

    public static void Frame() => Step("Update");

    public static void FixedStep() => Step("FixedUpdate");

    // Start runs once, before the first Update or FixedUpdate of a live behaviour.
    static void Step(string method) {
        var live = Scene.SelectMany(gameObject => gameObject.m_Components.OfType<Behaviour>()).Where(behaviour => behaviour.m_Live).ToList();
        foreach (var behaviour in live) {
            if (behaviour.m_Live && !behaviour.m_Started) {
                behaviour.m_Started = true;
                Call(behaviour, "Start");
            }
        }
        foreach (var behaviour in live) {
            if (behaviour.m_Live) Call(behaviour, method);
        }
    }

    /// <summary>
    /// OnDrawGizmos on every enabled behaviour of the active scene objects, and OnDrawGizmosSelected
    /// on those of the selected object. Gizmos.color starts white for each call.
    /// </summary>
    public static void DrawGizmos(GameObject selected = null) {
        foreach (var gameObject in Scene.Where(gameObject => gameObject.activeInHierarchy)) {
            foreach (var behaviour in gameObject.m_Components.OfType<Behaviour>().Where(behaviour => behaviour.enabled).ToArray()) {
                Gizmos.color = Color.white;
                Call(behaviour, "OnDrawGizmos");
                if (gameObject == selected) Call(behaviour, "OnDrawGizmosSelected");
            }
        }
    }

    public static void Validate(GameObject gameObject) {
        foreach (var component in gameObject.m_Components.ToArray()) Call(component, "OnValidate");
    }

    /// <summary>
    /// Takes the object out of the scene: it and what is later parented under it get no calls, and
    /// only its clones are in the scene. With a path, Resources.Load finds it there.
    /// </summary>
    public static void MakePrefab(GameObject root, string resourcesPath = null) {
        root.m_IsAsset = true;
        if (resourcesPath != null) Resources.s_Assets[resourcesPath] = root;
        Behaviour.Refresh(root);
    }

    /// <summary>
    /// Sets the pass up the first time, then executes it with the given fade value.
    /// </summary>
    public static void RunCustomPass(CustomPass pass, float fadeValue) => pass.Run(fadeValue);

    public static void CleanupCustomPass(CustomPass pass) => pass.RunCleanup();
}
}
