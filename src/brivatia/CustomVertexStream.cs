/*
 * Finds where a ray meets a mesh by testing every triangle in parallel with a Burst-compiled job.
 * RayStreamMeshIntersector copies triangle indices from one mesh and vertex positions from a
 * second mesh into persistent native arrays at construction, so indices from the first look up
 * positions in the second. Each intersect call resets the shared counter, prepares the result
 * list, runs IntersectJob over all triangles and waits for it. ClosestHit then scans what was
 * collected. The buffers stay allocated until Dispose, which the finalizer also calls.
 */
using System;
using Brivatia;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Jobs.LowLevel.Unsafe;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;

namespace brivatia
{
    public class CustomVertexStream
    {

        public interface iCustomVertexStreamSource
        {
            Bounds Bounds { get; }
            Mesh SourceMesh { get; }
            Mesh StreamMesh { get; }
        }

        public class RayStreamMeshIntersector : IDisposable
        {
            //--Source mesh
            NativeArray<float3> m_vertices;
            NativeArray<int> m_indices;

            //--Result list
            NativeList<RayHit> m_results;
            NativeCounter m_resultCounter;

            IntersectJob m_intersectJob;
            JobHandle m_jobHandle;

            public NativeList<RayHit> results => m_results;
            public bool isCompleted => m_jobHandle.IsCompleted;
            public bool isActive { get; private set; }

            public bool hasAnyHits => results.Length > 0;


            public RayStreamMeshIntersector(Mesh sourceMesh, Mesh streamMesh)
            {
                // Only submesh 0's indices are copied; uninitialized memory is acceptable because
                // GetIndices fills the whole array next.
                m_indices = new NativeArray<int>((int)sourceMesh.GetIndexCount(0), Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
                // Sized by the source mesh's vertex count, but filled from the stream mesh's
                // positions.
                m_vertices = new NativeArray<float3>(sourceMesh.vertexCount, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);

                // The using blocks release the read-only mesh data as soon as the copy is done.
                using (var meshDataArray = Mesh.AcquireReadOnlyMeshData(sourceMesh))
                {
                    var meshData = meshDataArray[0];
                    meshData.GetIndices(m_indices, 0);
                }

                using (var meshDataArray = Mesh.AcquireReadOnlyMeshData(streamMesh))
                {
                    var meshData = meshDataArray[0];
                    // Reinterpret views the float3 buffer as Vector3, which has the same 12-byte
                    // layout, so no copy is made.
                    meshData.GetVertices(m_vertices.Reinterpret<Vector3>());
                }

                // Starts with room for 8 hits; IntersectRayLocal grows it when more are needed.
                m_results = new NativeList<RayHit>(8, Allocator.Persistent);
                m_resultCounter = new NativeCounter(Allocator.Persistent);
            }

            /// <summary>
            /// Completing the job first ensures no worker still touches the buffers; the IsCreated
            /// checks let a finalizer call follow an explicit Dispose.
            /// </summary>
            public void Dispose()
            {
                m_jobHandle.Complete();

                if (m_resultCounter.IsCreated) m_resultCounter.Dispose();
                if (m_results.IsCreated) m_results.Dispose();
                if (m_indices.IsCreated) m_indices.Dispose();
                if (m_vertices.IsCreated) m_vertices.Dispose();
            }

            ~RayStreamMeshIntersector()
            {
                Dispose();
            }

            public void IntersectRayLocal(float3 rayOriginLocal, float3 rayVectorLocal)
            {
                // Reset's return value is used as the number of hits to make room for. The list
                // only grows here, never shrinks.
                int requestedResultsCount = m_resultCounter.Reset();

                results.Clear();
                if (requestedResultsCount > results.Capacity) results.SetCapacity(requestedResultsCount);

                m_intersectJob.rayOrigin = rayOriginLocal;
                m_intersectJob.rayVector = rayVectorLocal;
                m_intersectJob.vertices = m_vertices;
                m_intersectJob.indices = m_indices;
                // The job appends with AddNoResize, which cannot grow the list from worker
                // threads, so it needs this limit.
                m_intersectJob.hitCapacity = results.Capacity;

                m_intersectJob.hits = results.AsParallelWriter();
                m_intersectJob.hitCount = m_resultCounter;

                // Each triangle is three consecutive indices, e.g. 36 indices give 12 triangles.
                int triangleCount = m_indices.Length / 3;

                // Splits triangles evenly per worker, e.g. 1200 triangles on 8 workers gives
                // batches of 150; math.max avoids dividing by zero when there are no workers.
                // Complete makes the call synchronous, so results can be read immediately.
                m_jobHandle = m_intersectJob.Schedule(triangleCount, triangleCount / math.max(JobsUtility.JobWorkerCount, 1));
                m_jobHandle.Complete();
            }

            public void IntersectRayWorld(float3 rayOriginWorld, float3 rayVectorWorld, float4x4 meshWorldMatrix)
            {
                // Vertices are stored in mesh local space, so the ray is moved there rather than
                // transforming every vertex.
                float4x4 mtx = math.inverse(meshWorldMatrix);

                float3 rayOriginLocal = math.transform(mtx, rayOriginWorld);
                // rotate uses only the 3x3 part, so translation is ignored but any scale is kept
                // in the direction.
                float3 rayVectorLocal = math.rotate(mtx, rayVectorWorld);

                IntersectRayLocal(rayOriginLocal, rayVectorLocal);
            }

            public void IntersectRayWorld(float3 rayOriginWorld, float3 rayVectorWorld, Transform meshWorldTransform)
            {
                IntersectRayWorld(rayOriginWorld, rayVectorWorld, meshWorldTransform.localToWorldMatrix);
            }

            /// <summary>
            /// With no hits it returns a default hit whose distance is positive infinity, so check
            /// hasAnyHits or the distance.
            /// </summary>
            public RayHit ClosestHit()
            {
                var best = new RayHit();
                best.distance = System.Single.PositiveInfinity;

                for (int i = 0; i < results.Length; i++)
                {
                    if (results[i].distance < best.distance) best = results[i];
                }

                return best;
            }

            [BurstCompile]
            public static float3 Barycentric(float3 p, float3 a, float3 b, float3 c)
            {
                float3 v0 = b - a, v1 = c - a, v2 = p - a;
                float d00 = math.dot(v0, v0);
                float d01 = math.dot(v0, v1);
                float d11 = math.dot(v1, v1);
                float d20 = math.dot(v2, v0);
                float d21 = math.dot(v2, v1);
                float denom = d00 * d11 - d01 * d01;
                float v = (d11 * d20 - d01 * d21) / denom;
                float w = (d00 * d21 - d01 * d20) / denom;
                float u = 1.0f - v - w;
                return new float3(v, w, u);
            }

            [BurstCompile]
            public struct IntersectJob : IJobParallelFor
            {
                [ReadOnly] public float3 rayOrigin;
                [ReadOnly] public float3 rayVector;
                [ReadOnly] public NativeArray<float3> vertices;
                [ReadOnly] public NativeArray<int> indices;
                [ReadOnly] public int hitCapacity;
                [WriteOnly] public NativeList<RayHit>.ParallelWriter hits;
                [WriteOnly] public NativeCounter hitCount;

                public void Execute(int index)
                {
                    // Triangle number index uses indices 3*index to 3*index+2.
                    float3 v0 = vertices[indices[(index * 3) + 0]];
                    float3 v1 = vertices[indices[(index * 3) + 1]];
                    float3 v2 = vertices[indices[(index * 3) + 2]];
                    float hitAt;

                    if (Intersection.RayIntersectsTriangle(v0, v1, v2, rayOrigin, rayVector, out hitAt))
                    {
                        // Face normal from the edge cross product, so the winding order v0, v1, v2
                        // decides which side is front.
                        float3 v01Norm = math.normalize(v1 - v0);
                        float3 v02Norm = math.normalize(v2 - v0);
                        float3 normal = math.normalize(math.cross(v01Norm, v02Norm));

                        // A positive dot means the ray travels along the normal and meets the back
                        // face; such hits are neither counted nor stored.
                        if (math.dot(normal, rayVector) > 0.0f)
                        {
                            //Backface
                            return;
                        }

                        // Hits beyond hitCapacity still advance the counter but are not stored.
                        int thisHit = hitCount.Increment();
                        if (thisHit <= hitCapacity)
                        {
                            // hitAt is measured in multiples of rayVector, so the distance
                            // multiplies by its length, e.g. hitAt 2 with length 0.5 gives
                            // distance 1.
                            float3 point = rayOrigin + (rayVector * hitAt);

                            // Barycentric gets (v1, v2, v0) as (a, b, c), so the coordinate's x
                            // weights v2, y weights v0 and z weights v1.
                            hits.AddNoResize(new RayHit
                            {
                                distance = hitAt * math.length(rayVector),
                                point = point,
                                normal = normal,
                                barycentricCoordinate = Barycentric(point, v1, v2, v0),
                                triangleIndex = index
                            });
                        }
                    }
                }
            }

            /// <summary>
            /// Point and normal are in mesh local space; triangleIndex counts triangles, not
            /// index-buffer entries.
            /// </summary>
            public struct RayHit
            {
                public float distance;
                public float3 point;
                public float3 normal;
                public float3 barycentricCoordinate;
                public int triangleIndex;
            }
        }

    }
}
