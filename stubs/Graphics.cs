// Stand-in for Unity's logging, drawing, shader, material and mesh types, its attributes, and the
// parts of UnityEngine.UI, UnityEngine.Rendering and HDRP that the scripts call. Unity is the host
// and does not run here: what is logged and drawn is kept by Host, and nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity.Collections;
using UnityEngine.Rendering;

namespace UnityEngine {
public static class Debug {
    public static void Log(object message) => Host.Log(LogType.Log, message);
    public static void LogWarning(object message) => Host.Log(LogType.Warning, message);
    public static void LogError(object message) => Host.Log(LogType.Error, message);

    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) =>
        Host.Record("Debug.DrawLine", start, end, color, duration, depthTest);
}

public static class Gizmos {
    public static Color color { get; set; } = Color.white;

    public static void DrawLine(Vector3 from, Vector3 to) => Host.Record("Gizmos.DrawLine", from, to, color);
    public static void DrawWireCube(Vector3 center, Vector3 size) => Host.Record("Gizmos.DrawWireCube", center, size, color);
}

public static class Graphics {
    public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) =>
        Host.Record("Graphics.DrawMesh", mesh, position, rotation, material, layer);
}

public sealed class Shader : Object {
    static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

    /// <summary>
    /// Looks through the .shader files beside the program for one whose first line is
    /// Shader "name"; null when none fits.
    /// </summary>
    public static Shader Find(string name) {
        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.shader")) {
            if (File.ReadLines(file).FirstOrDefault()?.Trim() == $"Shader \"{name}\"") return new Shader { name = name };
        }
        return null;
    }

    public static int PropertyToID(string name) {
        // IDs count up from 1 in the order names are first asked for, so they depend on call
        // order; in Unity the values come from the engine.
        if (!s_PropertyIds.TryGetValue(name, out int id)) s_PropertyIds[name] = id = s_PropertyIds.Count + 1;
        return id;
    }
}

public class Material : Object {
    readonly Dictionary<int, object> m_Properties = new Dictionary<int, object>();
    readonly HashSet<string> m_Keywords = new HashSet<string>();

    public Material(Shader shader) {
        this.shader = shader;
        name = shader.name;
    }

    public Shader shader { get; set; }
    public string[] shaderKeywords => m_Keywords.ToArray();

    public void SetMatrix(int nameID, Matrix4x4 value) => m_Properties[nameID] = value;
    public void SetInt(int nameID, int value) => m_Properties[nameID] = value;
    public void SetVector(int nameID, Vector4 value) => m_Properties[nameID] = value;
    public Matrix4x4 GetMatrix(int nameID) => Get<Matrix4x4>(nameID);
    public int GetInt(int nameID) => Get<int>(nameID);
    public Vector4 GetVector(int nameID) => Get<Vector4>(nameID);
    T Get<T>(int nameID) => m_Properties.TryGetValue(nameID, out var value) ? (T)value : default(T);

    public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
    public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
    public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
}

public class MaterialPropertyBlock {
}

public sealed class Mesh : Object {
    Vector3[] m_Vertices = new Vector3[0];
    int[] m_Triangles = new int[0];

    public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
    public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
    public int vertexCount => m_Vertices.Length;

    /// <summary>
    /// The submesh argument is ignored and the count of every index in the mesh comes back, whereas
    /// Unity returns the count for that submesh.
    /// </summary>
    public uint GetIndexCount(int submesh) => (uint)m_Triangles.Length;

    public static MeshDataArray AcquireReadOnlyMeshData(Mesh mesh) => new MeshDataArray { m_Data = new MeshData { m_Vertices = mesh.vertices, m_Indices = mesh.triangles } };

    /// <summary>
    /// A snapshot of the mesh as it was when acquired.
    /// </summary>
    public struct MeshDataArray : IDisposable {
        internal MeshData m_Data;

        /// <summary>
        /// Any index gives the one snapshot here; Unity's array holds one entry per mesh acquired.
        /// </summary>
        public MeshData this[int index] => m_Data;

        /// <summary>
        /// Dispose releases nothing here; in Unity it frees the acquired data.
        /// </summary>
        public void Dispose() {
        }
    }

    public struct MeshData {
        internal Vector3[] m_Vertices;
        internal int[] m_Indices;

        public void GetIndices(NativeArray<int> outIndices, int submesh) => CopyTo(m_Indices, outIndices);
        public void GetVertices(NativeArray<Vector3> outVertices) => CopyTo(m_Vertices, outVertices);

        static void CopyTo<T>(T[] from, NativeArray<T> to) where T : unmanaged {
            if (from.Length != to.Length) throw new ArgumentException($"The array holds {to.Length} elements, the mesh {from.Length}.");
            for (int i = 0; i < from.Length; i++) to[i] = from[i];
        }
    }
}

public class Texture2D : Object {
}

public class Gradient {
}

public class Camera : Behaviour {
}

public class MeshRenderer : Component {
}

public class SkinnedMeshRenderer : Component {
}

public sealed class ExecuteInEditMode : Attribute {
}

public sealed class ExecuteAlways : Attribute {
}

public sealed class AddComponentMenu : Attribute {
    public AddComponentMenu(string menuName) {
    }
}

public sealed class SerializeField : Attribute {
}

public sealed class HideInInspector : Attribute {
}

public sealed class HeaderAttribute : Attribute {
    public HeaderAttribute(string header) {
    }
}

public sealed class TooltipAttribute : Attribute {
    public TooltipAttribute(string tooltip) {
    }
}

public sealed class RangeAttribute : Attribute {
    public RangeAttribute(float min, float max) {
    }
}

public sealed class MinAttribute : Attribute {
    public MinAttribute(float min) {
    }
}

public sealed class CreateAssetMenuAttribute : Attribute {
    public string menuName { get; set; }
}
}

namespace UnityEngine.SceneManagement {
// CoreDebug names this namespace and calls nothing in it; this type only makes the namespace exist.
static class NamespaceMarker {
}
}

namespace UnityEngine.UI {
public class Text : MonoBehaviour {
    [SerializeField] string m_Text = "";

    public virtual string text { get => m_Text; set => m_Text = value; }
}
}

namespace UnityEngine.Rendering {
public struct ScriptableRenderContext {
}

public struct CullingResults {
}

public class CommandBuffer {
}

public static class CoreUtils {
    public static Material CreateEngineMaterial(Shader shader) => new Material(shader);

    /// <summary>
    /// The command buffer and property block are ignored and only the material and pass number are
    /// recorded, whereas HDRP adds a full-screen draw to the buffer.
    /// </summary>
    public static void DrawFullScreen(CommandBuffer commandBuffer, Material material, MaterialPropertyBlock properties = null, int shaderPassId = 0) =>
        Host.Record("CoreUtils.DrawFullScreen", material, shaderPassId);

    /// <summary>
    /// Always Object.Destroy here; Unity's CoreUtils.Destroy uses DestroyImmediate in the editor
    /// when the application is not playing.
    /// </summary>
    public static void Destroy(Object obj) => Object.Destroy(obj);
}
}

namespace UnityEngine.Rendering.HighDefinition {
public class HDCamera {
}

/// <summary>
/// Host.RunCustomPass sets the pass up once and then executes it; Host.CleanupCustomPass cleans it up.
/// </summary>
public abstract class CustomPass {
    bool m_IsSetUp;

    protected float fadeValue { get; private set; }

    protected virtual void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd) {
    }

    [Obsolete]
    protected virtual void Execute(ScriptableRenderContext renderContext, CommandBuffer cmd, HDCamera hdCamera, CullingResults cullingResult) {
    }

    protected virtual void Cleanup() {
    }

    protected void ResolveMSAAColorBuffer(CommandBuffer cmd, HDCamera hdCamera) {
    }

    protected void SetRenderTargetAuto(CommandBuffer cmd) {
    }

    internal void Run(float fade) {
        var cmd = new CommandBuffer();
        if (!m_IsSetUp) {
            m_IsSetUp = true;
            Setup(default(ScriptableRenderContext), cmd);
        }
        fadeValue = fade;
#pragma warning disable CS0612
        Execute(default(ScriptableRenderContext), cmd, new HDCamera(), default(CullingResults));
#pragma warning restore CS0612
    }

    internal void RunCleanup() {
        Cleanup();
        m_IsSetUp = false;
    }
}
}
