/*
 * Tests the ray intersector that pairs a source mesh's triangles with a stream mesh's vertex
 * positions, using unit quads in the xy plane built by Quads. It checks front-face hits and their
 * distance, point, normal and triangle index, and that back faces are dropped. It also checks that
 * a world ray through a scaled and turned transform agrees with the local ray, and how hits beyond
 * the result store's capacity are handled. Dispose frees the results.
 */
using System.Linq;
using brivatia;
using Unity.Mathematics;
using UnityEngine;
using Xunit;
using Intersector = brivatia.CustomVertexStream.RayStreamMeshIntersector;

public class RayStreamMeshIntersectorTests : SceneTest {
    // Quads in the xy plane facing -z, one for each z given, as Unity winds front faces.
    static Mesh Quads(params float[] depths) {
        var mesh = new Mesh();
        mesh.vertices = depths.SelectMany(z => new[] { new Vector3(0, 0, z), new Vector3(0, 1, z), new Vector3(1, 1, z), new Vector3(1, 0, z) }).ToArray();
        // Each quad's indices are offset by 4 times its place, so quad 1 uses 4 to 7. Triangle 2q
        // is the half where y is above x, and 2q+1 the half where y is below x.
        mesh.triangles = depths.SelectMany((z, quad) => new[] { 0, 1, 2, 0, 2, 3 }.Select(index => index + 4 * quad)).ToArray();
        return mesh;
    }

    [Fact]
    public void RayThroughAQuadHitsItsFrontFaceOnceAndDisposeFreesTheResults() {
        var quad = Quads(0);
        var intersector = new Intersector(quad, quad);
        // The direction has length 2, starting at z = -2.
        intersector.IntersectRayLocal(new float3(0.75f, 0.25f, -2), new float3(0, 0, 2));

        Assert.Equal(1, intersector.results.Length);
        var hit = intersector.ClosestHit();
        // The distance is 2, the length to z = 0, not the ray parameter of 1.
        Assert.Equal(2f, hit.distance, 4);
        Near(new Vector3(0.75f, 0.25f, 0), hit.point);
        Near(new Vector3(0, 0, -1), hit.normal);
        // The point (0.75, 0.25) has y below x, so it falls in triangle 1.
        Assert.Equal(1, hit.triangleIndex);

        intersector.Dispose();
        // After Dispose the results report IsCreated false.
        Assert.False(intersector.results.IsCreated);
    }

    [Fact]
    public void BackFacesAreDropped() {
        var quad = Quads(0);
        using var intersector = new Intersector(quad, quad);
        // The ray starts at +z and looks toward -z, so it meets the quad's back.
        intersector.IntersectRayLocal(new float3(0.75f, 0.25f, 2), new float3(0, 0, -1));

        Assert.False(intersector.hasAnyHits);
        // With no hits, ClosestHit gives an infinite distance.
        Assert.Equal(float.PositiveInfinity, intersector.ClosestHit().distance);
    }

    [Fact]
    public void StreamPositionsAreHitWithTheSourceMeshTriangles() {
        var source = Quads(0);
        var stream = Quads(1);
        // The stream's own triangles are wound the other way. A front-face hit therefore shows
        // that the winding comes from the source, while the distance of 3 to z = 1 shows that the
        // positions come from the stream.
        stream.triangles = new[] { 0, 2, 1, 0, 3, 2 };
        using var intersector = new Intersector(source, stream);
        intersector.IntersectRayLocal(new float3(0.25f, 0.75f, -2), new float3(0, 0, 1));

        var hit = intersector.ClosestHit();
        Assert.Equal(3f, hit.distance, 4);
        // The point (0.25, 0.75) has y above x, so it falls in triangle 0.
        Assert.Equal(0, hit.triangleIndex);
    }

    [Fact]
    public void WorldRayThroughATransformAgreesWithTheLocalRay() {
        var quad = Quads(0);
        var owner = Make("Owner").transform;
        owner.position = new Vector3(5, 1, -3);
        owner.rotation = Quaternion.Euler(30, 90, 0);
        // With a scale of 2 the world ray runs twice as far to the hit. Equal distance and point
        // below show that both are reported in the mesh's local space.
        owner.localScale = new Vector3(2, 2, 2);
        var toWorld = owner.localToWorldMatrix;
        using var intersector = new Intersector(quad, quad);

        intersector.IntersectRayLocal(new float3(0.75f, 0.25f, -2), new float3(0, 0, 1));
        var local = intersector.ClosestHit();
        intersector.IntersectRayWorld(toWorld.MultiplyPoint(new Vector3(0.75f, 0.25f, -2)), toWorld.MultiplyVector(new Vector3(0, 0, 1)), owner);
        var world = intersector.ClosestHit();

        Assert.Equal(local.triangleIndex, world.triangleIndex);
        Assert.Equal(local.distance, world.distance, 4);
        Near(local.point, world.point);
    }

    [Fact]
    public void HitsPastTheCapacityAreCountedAndTheNextCallStoresThemAllButNoneBehindTheOrigin() {
        // The ray from z = -1 toward +z meets the ten quads from z = 0 to 9; the quad at -3 is
        // behind the origin.
        var stack = Quads(9, 8, 7, 6, 5, 4, 3, 2, 1, 0, -3);
        using var intersector = new Intersector(stack, stack);
        intersector.IntersectRayLocal(new float3(0.75f, 0.25f, -1), new float3(0, 0, 1));
        // The first call stores 8 of the 10 hits.
        Assert.Equal(8, intersector.results.Length);

        intersector.IntersectRayLocal(new float3(0.75f, 0.25f, -1), new float3(0, 0, 1));
        // The second call on the same intersector stores all 10.
        Assert.Equal(10, intersector.results.Length);
        Assert.Equal(1f, intersector.ClosestHit().distance, 4);
        // The nearest quad, at z = 0, is the tenth listed (quad 9), with triangles 18 and 19. The
        // point (0.75, 0.25) falls in the second of them, 19.
        Assert.Equal(19, intersector.ClosestHit().triangleIndex);
    }
}
