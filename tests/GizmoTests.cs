/*
 * Tests how a GizmoInstance draws the line strips of a GizmoDrawing prefab. In edit mode they are
 * drawn as Gizmos lines, in play mode as one-frame Debug lines, and when the instance's object is
 * passed to Host.DrawGizmos, which the test name treats as selection, scaled copies are added as
 * well. EditorGizmo must hide its object once play starts, and ProBuilderRenderTest must draw its
 * mesh only after it has a mesh and material. Every case reads the calls recorded in Host.Drawn.
 */
using System.Collections.Generic;
using System.Linq;
using brivatia;
using UnityEngine;
using Xunit;

public class GizmoTests : SceneTest {
    static readonly Color s_Colour = new Color(0.5f, 0.25f, 1, 1);

    // A drawing asset of one strip, (0,0,0) (1,0,0) (1,1,0), at twice its size, drawn at half size by an
    // instance at (1,2,3) turned 90 degrees about y.
    GizmoInstance MakeInstance() {
        var drawing = Make("Drawing").AddComponent<GizmoDrawing>();
        drawing.scale = 2;
        drawing.vertices = new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(1, 1, 0) };
        drawing.segments = new List<GizmoDrawing.Segment> { new GizmoDrawing.Segment { indices = new[] { 0, 1, 2 }, colour = s_Colour } };
        // Host.MakePrefab is called only after the drawing's fields are filled, so the instance
        // below refers to the finished asset.
        Host.MakePrefab(drawing.gameObject);
        var instance = Make("Instance").AddComponent<GizmoInstance>();
        instance.drawing = drawing;
        instance.scale = 0.5f;
        instance.transform.position = new Vector3(1, 2, 3);
        instance.transform.rotation = Quaternion.Euler(0, 90, 0);
        return instance;
    }

    /// <summary>
    /// Checks one recorded line call: start, end and colour are Args 0 to 2, with positions
    /// compared through Near and the colour compared exactly.
    /// </summary>
    static void Line(DrawCall call, Vector3 from, Vector3 to) {
        Near(from, (Vector3)call.Args[0]);
        Near(to, (Vector3)call.Args[1]);
        Assert.Equal(s_Colour, (Color)call.Args[2]);
    }

    [Fact]
    public void InEditModeTheDrawingIsDrawnAsGizmoLineStripsAtItsOwner() {
        Host.SetPlaying(false);
        MakeInstance();
        Host.DrawGizmos();

        Assert.Equal(new[] { "Gizmos.DrawLine", "Gizmos.DrawLine", "Gizmos.DrawWireCube" }, Host.Drawn.Select(call => call.Call));
        // The expected points imply a net factor of 1 (the drawing's 2 times the instance's 0.5).
        // Vertex (1,0,0) turned 90 degrees about y becomes (0,0,-1), and adding the position
        // (1,2,3) gives (1,2,2).
        Line(Host.Drawn[0], new Vector3(1, 2, 3), new Vector3(1, 2, 2));
        // (1,1,0) turns to (0,1,-1) and lands at (1,3,2); three vertices give two lines.
        Line(Host.Drawn[1], new Vector3(1, 2, 2), new Vector3(1, 3, 2));
        Near(new Vector3(1, 2, 3), (Vector3)Host.Drawn[2].Args[0]);
        // The third call is a wire cube of size 0.1 centred on the instance.
        Near(new Vector3(0.1f, 0.1f, 0.1f), (Vector3)Host.Drawn[2].Args[1]);
    }

    [Fact]
    public void InPlayModeTheLinesGoThroughDebugDrawLineForOneFrameWithoutDepthTest() {
        MakeInstance();
        Host.DrawGizmos();

        var lines = Host.Drawn.Where(call => call.Call == "Debug.DrawLine").ToList();
        Assert.Equal(2, lines.Count);
        Line(lines[0], new Vector3(1, 2, 3), new Vector3(1, 2, 2));
        // After the colour come a duration of 0, a single frame, and depthTest false.
        Assert.Equal(new object[] { 0f, false }, lines[0].Args.Skip(3));
    }

    [Fact]
    public void SelectedInstanceAddsCopiesAtNinetyAndHundredTenPercentAndZeroRootScaleHidesTheCube() {
        var instance = MakeInstance();
        instance.showRootScale = 0;
        Host.DrawGizmos(instance.gameObject);

        // Even indices pick the first line of each two-line strip.
        var firstLines = Host.Drawn.Where((call, index) => index % 2 == 0).ToList();
        Assert.Equal(8, Host.Drawn.Count);
        // The eight calls are four strips with no cube. Each strip's first line runs along z from
        // the origin vertex, so its z length is that copy's scale: 1, 0.9, 1, 1.1. Rounding to 4
        // places absorbs float error.
        Assert.Equal(new[] { 1f, 0.9f, 1f, 1.1f }, firstLines.Select(call => (float)System.Math.Round(((Vector3)call.Args[0]).z - ((Vector3)call.Args[1]).z, 4)));
    }

    [Fact]
    public void EditorGizmoHidesItsObjectOnlyInPlayMode() {
        Host.SetPlaying(false);
        var marker = Make("Marker");
        marker.AddComponent<EditorGizmo>();
        Assert.True(marker.activeSelf);

        Host.SetPlaying(true);
        // Switching to play mode is expected to make EditorGizmo deactivate its object.
        Assert.False(marker.activeSelf);
    }

    [Fact]
    public void ProBuilderRenderTestDrawsItsMeshInTheGizmoPassAndIsTheSingletonInEditMode() {
        Host.SetPlaying(false);
        var preview = Make("Preview").AddComponent<ProBuilderRenderTest>();
        preview.transform.position = new Vector3(4, 5, 6);
        Host.DrawGizmos();
        // With no mesh and no material set, nothing is drawn.
        Assert.Empty(Host.Drawn);

        preview.tempMesh = new Mesh();
        preview.material = new Material(Shader.Find("FullScreen/LocalFog"));
        Host.DrawGizmos();
        Host.Frame();

        // The single call carries the mesh, the object's world position, identity rotation, the
        // material and 0 as its last argument.
        Assert.Equal(new object[] { preview.tempMesh, new Vector3(4, 5, 6), Quaternion.identity, preview.material, 0 }, Host.Drawn.Single().Args);
        Assert.Same(preview, ProBuilderRenderTest.Singleton);
    }
}
