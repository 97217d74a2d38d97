using Unity.Mathematics;

namespace Brivatia
{
    public static class Intersection
    {
        const float kEpsilon = 1e-7f;

        /// <summary>
        /// True when the ray rayOrigin + hitAt * rayVector crosses the triangle for some hitAt above
        /// 0, from either side. hitAt is not bounded by 1: it counts lengths of rayVector.
        /// </summary>
        public static bool RayIntersectsTriangle(float3 v0, float3 v1, float3 v2, float3 rayOrigin, float3 rayVector, out float hitAt)
        {
            hitAt = 0;
            float3 edge1 = v1 - v0;
            float3 edge2 = v2 - v0;
            float3 h = math.cross(rayVector, edge2);
            float a = math.dot(edge1, h);

            // The ray runs parallel to the triangle's plane.
            if (a > -kEpsilon && a < kEpsilon) return false;

            float f = 1.0f / a;
            float3 s = rayOrigin - v0;
            float u = f * math.dot(s, h);
            if (u < 0.0f || u > 1.0f) return false;

            float3 q = math.cross(s, edge1);
            float v = f * math.dot(rayVector, q);
            if (v < 0.0f || u + v > 1.0f) return false;

            hitAt = f * math.dot(edge2, q);
            return hitAt > kEpsilon;
        }
    }
}
