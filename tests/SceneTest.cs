using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine's state (the scene, play mode, the static managers) is shared: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in play mode with the example's prefabs registered and nothing logged or drawn,
/// and destroys the objects it made.
/// </summary>
public abstract class SceneTest : IDisposable {
    readonly List<GameObject> m_Made = new List<GameObject>();

    protected SceneTest() {
        Prefabs.Register();
        Host.SetPlaying(true);
        Host.Logged.Clear();
        Host.Drawn.Clear();
    }

    protected GameObject Make(string name) {
        var gameObject = new GameObject(name);
        m_Made.Add(gameObject);
        return gameObject;
    }

    protected static void Near(Vector3 expected, Vector3 actual) {
        Assert.Equal(expected.x, actual.x, 4);
        Assert.Equal(expected.y, actual.y, 4);
        Assert.Equal(expected.z, actual.z, 4);
    }

    public void Dispose() {
        foreach (var gameObject in m_Made) UnityEngine.Object.Destroy(gameObject);
    }
}
