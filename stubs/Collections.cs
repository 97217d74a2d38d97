// Stand-in for Unity's native containers, job system, Burst attribute and Unity.Mathematics, for
// what the scripts call. Unity is the host and does not run here: containers hold native memory,
// jobs run on .NET's thread pool, and Burst compiles nothing.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;

namespace Unity.Collections {
public enum Allocator { Invalid, None, Temp, TempJob, Persistent }

public enum NativeArrayOptions { UninitializedMemory, ClearMemory }

public sealed class ReadOnlyAttribute : Attribute {
}

public sealed class WriteOnlyAttribute : Attribute {
}

/// <summary>
/// Copies share one block of memory.
/// </summary>
public unsafe struct NativeArray<T> : IDisposable where T : unmanaged {
    T* m_Buffer;
    int m_Length;
    Allocator m_Allocator;

    public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory) {
        m_Buffer = (T*)UnsafeUtility.Malloc((long)sizeof(T) * length, 16, allocator);
        m_Length = length;
        m_Allocator = allocator;
        if (options == NativeArrayOptions.ClearMemory) NativeMemory.Clear(m_Buffer, (nuint)(sizeof(T) * length));
    }

    public int Length => m_Length;
    public bool IsCreated => m_Buffer != null;

    public T this[int index] {
        get => m_Buffer[Checked(index)];
        set => m_Buffer[Checked(index)] = value;
    }

    /// <summary>
    /// Bounds are checked on every access here; Unity checks them only where collection safety
    /// checks are on, such as in the editor.
    /// </summary>
    int Checked(int index) => (uint)index < (uint)m_Length ? index : throw new IndexOutOfRangeException($"Index {index} is out of range of '{m_Length}' Length.");

    /// <summary>
    /// A view of the same memory as another type of the same size.
    /// </summary>
    public NativeArray<U> Reinterpret<U>() where U : unmanaged {
        if (sizeof(U) != sizeof(T)) throw new InvalidOperationException($"{typeof(T)} and {typeof(U)} differ in size.");
        return new NativeArray<U> { m_Buffer = (U*)m_Buffer, m_Length = m_Length, m_Allocator = Allocator.None };
    }

    public void Dispose() {
        UnsafeUtility.Free(m_Buffer, m_Allocator);
        m_Buffer = null;
    }
}

/// <summary>
/// Copies share one list: its items, length and capacity live in native memory.
/// </summary>
public unsafe struct NativeList<T> : IDisposable where T : unmanaged {
    internal struct Data {
        public T* items;
        public int length;
        public int capacity;
    }

    Data* m_Data;
    Allocator m_Allocator;

    public NativeList(int initialCapacity, Allocator allocator) {
        m_Allocator = allocator;
        m_Data = (Data*)UnsafeUtility.Malloc(sizeof(Data), 16, allocator);
        *m_Data = default(Data);
        SetCapacity(initialCapacity);
    }

    public int Length => m_Data->length;
    public int Capacity => m_Data->capacity;
    public bool IsCreated => m_Data != null;

    public T this[int index] => (uint)index < (uint)m_Data->length ? m_Data->items[index] : throw new IndexOutOfRangeException($"Index {index} is out of range in NativeList of '{m_Data->length}' Length.");

    public void Clear() => m_Data->length = 0;

    public void SetCapacity(int capacity) {
        var items = (T*)UnsafeUtility.Malloc((long)sizeof(T) * capacity, 16, m_Allocator);
        m_Data->length = Math.Min(m_Data->length, capacity);
        Buffer.MemoryCopy(m_Data->items, items, (long)sizeof(T) * capacity, (long)sizeof(T) * m_Data->length);
        UnsafeUtility.Free(m_Data->items, m_Allocator);
        m_Data->items = items;
        m_Data->capacity = capacity;
    }

    public ParallelWriter AsParallelWriter() => new ParallelWriter { m_Data = m_Data };

    public void Dispose() {
        UnsafeUtility.Free(m_Data->items, m_Allocator);
        UnsafeUtility.Free(m_Data, m_Allocator);
        m_Data = null;
    }

    public struct ParallelWriter {
        internal Data* m_Data;

        /// <summary>
        /// Safe from several threads at once; it never grows the list and fails past its capacity.
        /// </summary>
        public void AddNoResize(T value) {
            int index = Interlocked.Increment(ref m_Data->length) - 1;
            if (index >= m_Data->capacity) {
                Interlocked.Decrement(ref m_Data->length);
                throw new InvalidOperationException($"AddNoResize past the list's capacity of {m_Data->capacity}.");
            }
            m_Data->items[index] = value;
        }
    }
}
}

namespace Unity.Collections.LowLevel.Unsafe {
public static unsafe class UnsafeUtility {
    /// <summary>
    /// The allocator is ignored here: each block comes from the process heap and stays until Free,
    /// whereas Unity frees Temp allocations by itself at the end of the frame.
    /// </summary>
    public static void* Malloc(long size, int alignment, Allocator allocator) => NativeMemory.AlignedAlloc((nuint)Math.Max(size, 1), (nuint)alignment);

    public static void Free(void* memory, Allocator allocator) {
        if (allocator != Allocator.None) NativeMemory.AlignedFree(memory);
    }
}
}

namespace Unity.Jobs {
public interface IJobParallelFor {
    void Execute(int index);
}

public struct JobHandle {
    internal Task m_Task;

    public bool IsCompleted => m_Task == null || m_Task.IsCompleted;

    public void Complete() => m_Task?.GetAwaiter().GetResult();
}

public static class IJobParallelForExtensions {
    /// <summary>
    /// Runs Execute for each index, in batches of innerloopBatchCount (at least 1) on worker threads.
    /// </summary>
    public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount) where T : struct, IJobParallelFor {
        int batch = Math.Max(innerloopBatchCount, 1);
        return new JobHandle {
            m_Task = Task.Run(() => Parallel.For(0, (arrayLength + batch - 1) / batch, start => {
                for (int index = start * batch; index < Math.Min(arrayLength, (start + 1) * batch); index++) jobData.Execute(index);
            }))
        };
    }
}
}

namespace Unity.Jobs.LowLevel.Unsafe {
public static class JobsUtility {
    public static int JobWorkerCount => Environment.ProcessorCount - 1;
}
}

namespace Unity.Burst {
public sealed class BurstCompileAttribute : Attribute {
}
}

namespace Unity.Mathematics {
public struct float3 {
    public float x, y, z;

    public float3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static float3 operator +(float3 a, float3 b) => new float3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static float3 operator -(float3 a, float3 b) => new float3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static float3 operator *(float3 a, float b) => new float3(a.x * b, a.y * b, a.z * b);
    public static float3 operator *(float a, float3 b) => b * a;

    public static implicit operator Vector3(float3 v) => new Vector3(v.x, v.y, v.z);
    public static implicit operator float3(Vector3 v) => new float3(v.x, v.y, v.z);
    public override string ToString() => FormattableString.Invariant($"float3({x}f, {y}f, {z}f)");
}

public struct float4x4 {
    internal Matrix4x4 m_Matrix;

    public static implicit operator float4x4(Matrix4x4 m) => new float4x4 { m_Matrix = m };
}

public static class math {
    public static int max(int x, int y) => Math.Max(x, y);
    public static float dot(float3 x, float3 y) => x.x * y.x + x.y * y.y + x.z * y.z;
    public static float3 cross(float3 x, float3 y) => new float3(x.y * y.z - x.z * y.y, x.z * y.x - x.x * y.z, x.x * y.y - x.y * y.x);
    public static float length(float3 x) => MathF.Sqrt(dot(x, x));
    public static float3 normalize(float3 x) => x * (1 / length(x));
    public static float4x4 inverse(float4x4 m) => m.m_Matrix.inverse;

    // transform moves a point with the whole matrix; rotate applies only its 3x3 part.
    public static float3 transform(float4x4 a, float3 b) => a.m_Matrix.MultiplyPoint(b);
    public static float3 rotate(float4x4 a, float3 b) => a.m_Matrix.MultiplyVector(b);
}
}
