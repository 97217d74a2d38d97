/*
 * Draws full-screen local fog for up to four blobs as an HDRP custom pass. Setup finds the shader,
 * falling back to Shader.Find, creates the material and caches the property IDs. Each Execute call
 * packs every blob's colour, world position and inverse scaling into three 4x4 matrices, one blob
 * per row. It then enables a single blob-count keyword and draws shader pass 1 when distance blur
 * is on, otherwise pass 0. Cleanup destroys the material; Execute logs an error and draws nothing
 * whenever no material exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

public sealed class LocalFogPass: CustomPass {
    [SerializeField]
    [HideInInspector]
    Shader _fogShader;

    /// <summary>
    /// Created in Setup and destroyed in Cleanup; while it is null, Execute logs an error and
    /// returns before drawing.
    /// </summary>
    Material _material;

    const string kShaderName = "FullScreen/LocalFog";

    /// <summary>
    /// Shader property IDs, filled in Setup and reused on every Execute for the SetMatrix, SetInt
    /// and SetVector calls.
    /// </summary>
    int idColourInner;
    int idPos;
    int idSculpt;
    int idBlurLOD;
    int idBlurConfig;

    /// <summary>
    /// Execute clamps this to 1–4, so 0 behaves as 1 and 7 behaves as 4.
    /// </summary>
    public int NumBlobs = 1;

    public bool EnableDistanceBlur;

    public int DistanceBlurSize = 2;

    /// <summary>
    /// When distance blur is on, this and DistanceBlurFalloff are packed into _BlurConfig as
    /// (plane.x, plane.y, falloff.x, falloff.y).
    /// </summary>
    public Vector2 DistanceBlurPlane = new Vector2(1, 25);

    public Vector2 DistanceBlurFalloff = new Vector2(0.2f, 0.6f);

    public Color Inner0 = new Color(0.85f, 0.9f, 0.98f, 0.25f);

    /// <summary>
    /// Optional anchor: when set, its world position is added to Position0; when null, Position0 is
    /// used on its own.
    /// </summary>
    [SerializeField]
    public GameObject Root0;

    public Vector3 Position0 = new Vector3(0, 0, 0);

    /// <summary>
    /// Each axis is raised to at least 0.01 and then divided by Scale0 before it goes into the
    /// sculpt matrix.
    /// </summary>
    public Vector3 Squish0 = new Vector3(1, 1, 1);

    public float Scale0 = 2;

    public Color Inner1 = new Color(0.85f, 0.9f, 0.98f, 0.25f);

    [SerializeField]
    public GameObject Root1;

    public Vector3 Position1 = new Vector3(5, 0, 0);

    public Vector3 Squish1 = new Vector3(1, 1, 1);

    public float Scale1 = 2;

    public Color Inner2 = new Color(0.85f, 0.9f, 0.98f, 0.25f);

    [SerializeField]
    public GameObject Root2;

    public Vector3 Position2 = new Vector3(0, 0, 5);

    public Vector3 Squish2 = new Vector3(1, 1, 1);

    public float Scale2 = 2;

    public Color Inner3 = new Color(0.85f, 0.9f, 0.98f, 0.25f);

    [SerializeField]
    public GameObject Root3;

    public Vector3 Position3 = new Vector3(5, 0, 5);

    public Vector3 Squish3 = new Vector3(1, 1, 1);

    public float Scale3 = 2;

    /// <summary>
    /// Row i of each matrix holds blob i's data; they are sent to the shader as _ColourInner, _Pos
    /// and _Sculpt.
    /// </summary>
    Matrix4x4 _constantsInner4;

    Matrix4x4 _constantsPos4;

    Matrix4x4 _constantsSculpt4;

    /// <summary>
    /// Lower bound for scale and squish values, so the division in Execute never divides by zero
    /// and no axis collapses to zero.
    /// </summary>
    const float _scalingMinimum = 0.01f;

    /// <summary>
    /// The keyword at index i selects i+1 blobs; Execute leaves exactly one of them enabled.
    /// </summary>
    readonly List<string> _blobCountDefines = new List<string> {"_BLOB1", "_BLOB2", "_BLOB3", "_BLOB4"};

    protected override void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd) {
        // Fallback just in case
        if (_fogShader == null) {
            _fogShader = Shader.Find(kShaderName);
        }

        if (_fogShader != null) {
            _material = CoreUtils.CreateEngineMaterial(_fogShader);
        } else {
            Debug.LogError("Unable to find shader 'FullScreen/LocalFog'. Custom pass is unable to load.");
        }

        idColourInner = Shader.PropertyToID("_ColourInner");
        idPos = Shader.PropertyToID("_Pos");
        idSculpt = Shader.PropertyToID("_Sculpt");
        idBlurLOD = Shader.PropertyToID("_BlurLOD");
        idBlurConfig = Shader.PropertyToID("_BlurConfig");
    }

    /// <summary>
    /// Writes each colour into one row (mXY is row X, column Y), so blob i's colour sits in row i
    /// as (r, g, b, a).
    /// </summary>
    void EncodeTransposed(ref Matrix4x4 output, Color col0, Color col1, Color col2, Color col3) {
        output.m00 = col0.r;
        output.m01 = col0.g;
        output.m02 = col0.b;
        output.m03 = col0.a;
        output.m10 = col1.r;
        output.m11 = col1.g;
        output.m12 = col1.b;
        output.m13 = col1.a;
        output.m20 = col2.r;
        output.m21 = col2.g;
        output.m22 = col2.b;
        output.m23 = col2.a;
        output.m30 = col3.r;
        output.m31 = col3.g;
        output.m32 = col3.b;
        output.m33 = col3.a;
    }

    /// <summary>
    /// Each row is offset plus anchor with w set to 1; e.g. Position1 (5,0,0) with Root1 at (0,2,0)
    /// gives row 1 = (5,2,0,1).
    /// </summary>
    void EncodeTransposed(ref Matrix4x4 output, Vector4 vec0, Vector3 off0, Vector4 vec1, Vector3 off1, Vector4 vec2, Vector3 off2, Vector4 vec3, Vector3 off3) {
        output.m00 = vec0.x + off0.x;
        output.m01 = vec0.y + off0.y;
        output.m02 = vec0.z + off0.z;
        output.m03 = 1;
        output.m10 = vec1.x + off1.x;
        output.m11 = vec1.y + off1.y;
        output.m12 = vec1.z + off1.z;
        output.m13 = 1;
        output.m20 = vec2.x + off2.x;
        output.m21 = vec2.y + off2.y;
        output.m22 = vec2.z + off2.z;
        output.m23 = 1;
        output.m30 = vec3.x + off3.x;
        output.m31 = vec3.y + off3.y;
        output.m32 = vec3.z + off3.z;
        output.m33 = 1;
    }

    [System.Obsolete]
    protected override void Execute(ScriptableRenderContext renderContext, CommandBuffer cmd, HDCamera hdCamera, CullingResults cullingResult) {
        if (_material == null) {
            Debug.LogError("Fog pass can't run, missing material/shader");
            return;
        }

        // Resolves the MSAA colour buffer and binds the pass's target before the full-screen draw.
        ResolveMSAAColorBuffer(cmd, hdCamera);
        SetRenderTargetAuto(cmd);

        // A missing root contributes the zero vector, so the Position field then serves as the
        // world position.
        Vector3 position0 = Vector3.zero;

        if (Root0 != null) {
            position0 = Root0.transform.position;
        }

        Vector3 position1 = Vector3.zero;

        if (Root1 != null) {
            position1 = Root1.transform.position;
        }

        Vector3 position2 = Vector3.zero;

        if (Root2 != null) {
            position2 = Root2.transform.position;
        }

        Vector3 position3 = Vector3.zero;

        if (Root3 != null) {
            position3 = Root3.transform.position;
        }

        EncodeTransposed(ref _constantsInner4, Inner0, Inner1, Inner2, Inner3);
        EncodeTransposed(ref _constantsPos4, Position0, position0, Position1, position1, Position2, position2, Position3, position3);

        // Row i holds max(squish, 0.01) / max(scale, 0.01); e.g. Scale0 2 and Squish0 (1,1,1) give
        // 0.5 per axis, and Scale0 0 gives 100. Column 3 carries fadeValue for every blob.
        float scale0 = 1 / Mathf.Max(Scale0, _scalingMinimum);
        _constantsSculpt4.m00 = Mathf.Max(Squish0.x, _scalingMinimum) * scale0;
        _constantsSculpt4.m01 = Mathf.Max(Squish0.y, _scalingMinimum) * scale0;
        _constantsSculpt4.m02 = Mathf.Max(Squish0.z, _scalingMinimum) * scale0;
        _constantsSculpt4.m03 = fadeValue;

        float scale1 = 1 / Mathf.Max(Scale1, _scalingMinimum);
        _constantsSculpt4.m10 = Mathf.Max(Squish1.x, _scalingMinimum) * scale1;
        _constantsSculpt4.m11 = Mathf.Max(Squish1.y, _scalingMinimum) * scale1;
        _constantsSculpt4.m12 = Mathf.Max(Squish1.z, _scalingMinimum) * scale1;
        _constantsSculpt4.m13 = fadeValue;

        float scale2 = 1 / Mathf.Max(Scale2, _scalingMinimum);
        _constantsSculpt4.m20 = Mathf.Max(Squish2.x, _scalingMinimum) * scale2;
        _constantsSculpt4.m21 = Mathf.Max(Squish2.y, _scalingMinimum) * scale2;
        _constantsSculpt4.m22 = Mathf.Max(Squish2.z, _scalingMinimum) * scale2;
        _constantsSculpt4.m23 = fadeValue;

        float scale3 = 1 / Mathf.Max(Scale3, _scalingMinimum);
        _constantsSculpt4.m30 = Mathf.Max(Squish3.x, _scalingMinimum) * scale3;
        _constantsSculpt4.m31 = Mathf.Max(Squish3.y, _scalingMinimum) * scale3;
        _constantsSculpt4.m32 = Mathf.Max(Squish3.z, _scalingMinimum) * scale3;
        _constantsSculpt4.m33 = fadeValue;

        _material.SetMatrix(idColourInner, _constantsInner4);
        _material.SetMatrix(idPos, _constantsPos4);
        _material.SetMatrix(idSculpt, _constantsSculpt4);

        // All keywords except the chosen one are disabled before it is enabled, so no count from
        // an earlier frame stays active; e.g. NumBlobs 3 leaves only _BLOB3 on.
        int num = Mathf.Clamp(NumBlobs, 1, 4);
        for (int i = 0; i < _blobCountDefines.Count; i++) {
            if (i != num - 1) {
                _material.DisableKeyword(_blobCountDefines[i]);
            }
        }
        _material.EnableKeyword(_blobCountDefines[num - 1]);

        // Pass 1 is the blurred variant and reads _BlurLOD and _BlurConfig; pass 0 draws without
        // setting them.
        if (EnableDistanceBlur) {
            _material.EnableKeyword("_DISTANCE_FUZZ");
            _material.SetInt(idBlurLOD, DistanceBlurSize);
            _material.SetVector(idBlurConfig, new Vector4(DistanceBlurPlane.x, DistanceBlurPlane.y, DistanceBlurFalloff.x, DistanceBlurFalloff.y));
            CoreUtils.DrawFullScreen(cmd, _material, null, 1);
        } else {
            CoreUtils.DrawFullScreen(cmd, _material, null, 0);
        }
    }

    protected override void Cleanup() {
        // Matches CreateEngineMaterial in Setup; setting the field to null makes a later Execute
        // log and skip instead of using a destroyed material.
        CoreUtils.Destroy(_material);

        _material = null;
    }
}
