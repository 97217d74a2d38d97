using System;
using System.Threading;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

namespace Brivatia
{
    /// <summary>
    /// A count kept in memory from the allocator, so every copy of the struct shares it. A job holds
    /// a copy and its workers can increment it at the same time.
    /// </summary>
    public unsafe struct NativeCounter : IDisposable
    {
        int* m_Counter;
        Allocator m_AllocatorLabel;

        public NativeCounter(Allocator label)
        {
            m_AllocatorLabel = label;
            m_Counter = (int*)UnsafeUtility.Malloc(sizeof(int), 4, label);
            *m_Counter = 0;
        }

        public bool IsCreated => m_Counter != null;

        /// <summary>
        /// Returns the count after this increment, so the first call gives 1.
        /// </summary>
        public int Increment()
        {
            return Interlocked.Increment(ref *m_Counter);
        }

        /// <summary>
        /// Sets the count to 0 and returns what it was before.
        /// </summary>
        public int Reset()
        {
            return Interlocked.Exchange(ref *m_Counter, 0);
        }

        public void Dispose()
        {
            UnsafeUtility.Free(m_Counter, m_AllocatorLabel);
            m_Counter = null;
        }
    }
}
