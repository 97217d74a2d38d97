// Stand-in for Unity's maths types (Vector2, Vector3, Vector4, Quaternion, Matrix4x4, Color, Mathf,
// Bounds); Unity is the host and does not run here. Rotations and matrices hand on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine {
public struct Vector2 {
    public float x, y;

    public Vector2(float x, float y) {
        this.x = x;
        this.y = y;
    }
}

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;

    internal N.Vector3 ToNumerics() => new N.Vector3(x, y, z);
    internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Vector4 {
    public float x, y, z, w;

    public Vector4(float x, float y, float z, float w) {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2}, {w:F2})");
}

public struct Quaternion {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // Degrees, applied about z, then x, then y, as in Unity.
    public static Quaternion Euler(float x, float y, float z) {
        const float toRadians = MathF.PI / 180;
        return From(N.Quaternion.CreateFromYawPitchRoll(y * toRadians, x * toRadians, z * toRadians));
    }

    public static Quaternion Inverse(Quaternion rotation) => From(N.Quaternion.Inverse(rotation.ToNumerics()));
    public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.ToNumerics() * b.ToNumerics());
    public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(N.Vector3.Transform(point.ToNumerics(), rotation.ToNumerics()));

    internal N.Quaternion ToNumerics() => new N.Quaternion(x, y, z, w);
    static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    public override string ToString() => FormattableString.Invariant($"({x:F5}, {y:F5}, {z:F5}, {w:F5})");
}

/// <summary>
/// mRC is row R, column C; points are columns, so m03, m13 and m23 hold the translation.
/// </summary>
public struct Matrix4x4 {
    public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

    public static Matrix4x4 identity => From(N.Matrix4x4.Identity);

    public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) =>
        From(N.Matrix4x4.CreateScale(scale.ToNumerics()) * N.Matrix4x4.CreateFromQuaternion(rotation.ToNumerics()) * N.Matrix4x4.CreateTranslation(position.ToNumerics()));

    public Matrix4x4 inverse {
        get {
            N.Matrix4x4.Invert(ToNumerics(), out var result);
            return From(result);
        }
    }

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => From(b.ToNumerics() * a.ToNumerics());
    public Vector3 MultiplyPoint(Vector3 point) => Vector3.From(N.Vector3.Transform(point.ToNumerics(), ToNumerics()));
    public Vector3 MultiplyVector(Vector3 vector) => Vector3.From(N.Vector3.TransformNormal(vector.ToNumerics(), ToNumerics()));

    // System.Numerics keeps points as rows, so its matrix is this one transposed.
    N.Matrix4x4 ToNumerics() => new N.Matrix4x4(m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33);

    static Matrix4x4 From(N.Matrix4x4 n) => new Matrix4x4 {
        m00 = n.M11, m10 = n.M12, m20 = n.M13, m30 = n.M14,
        m01 = n.M21, m11 = n.M22, m21 = n.M23, m31 = n.M24,
        m02 = n.M31, m12 = n.M32, m22 = n.M33, m32 = n.M34,
        m03 = n.M41, m13 = n.M42, m23 = n.M43, m33 = n.M44
    };
}

public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new Color(1, 1, 1, 1);
    public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
}

/// <summary>
/// This Bounds has no fields or members, unlike Unity's, which holds a center and extents.
/// </summary>
public struct Bounds {
}

/// <summary>
/// Only two overloads are here, Max of two floats and Clamp of ints; Unity's Mathf has many more,
/// such as Clamp for floats.
/// </summary>
public static class Mathf {
    public static float Max(float a, float b) => Math.Max(a, b);
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
}
}
