/*
 * Plays the host for the scripts in one run: it registers prefab assets, builds a small scene,
 * then drives edit-mode and play-mode work through Host and prints what the scripts show, log and
 * draw. Host keeps one list of draw calls for the whole run. ShowDrawn prints that list and then
 * empties it, so each printout holds only the calls made since the one before.
 * Host.SetPlaying(true) splits the run: the steps before it run in edit mode, the steps after it
 * in play mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using brivatia;
using UnityEngine;

// The host's part, as Unity plays it in the game: it makes the prefab assets and a scene, runs
// frames and the gizmo pass in edit mode and in play mode, and calls what game code calls.
Prefabs.Register();

// A drawing asset, drawn by a GizmoInstance; an EditorGizmo marker; a mesh preview.
var drawing = new GameObject("Drawing").AddComponent<GizmoDrawing>();
drawing.vertices = new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(1, 1, 0) };
drawing.segments = new List<GizmoDrawing.Segment> { new GizmoDrawing.Segment { indices = new[] { 0, 1, 2 } } };
Host.MakePrefab(drawing.gameObject);
var gizmo = new GameObject("Gizmo").AddComponent<GizmoInstance>();
gizmo.drawing = drawing;
gizmo.transform.position = new Vector3(0, 2, 0);
var marker = new GameObject("Marker");
marker.AddComponent<EditorGizmo>();
var preview = new GameObject("Preview").AddComponent<ProBuilderRenderTest>();
// Two triangles, (0, 1, 2) and (0, 2, 3), cover the unit square in the z = 0 plane; the ray query
// at the end of the run uses this mesh for both arguments.
var quad = new Mesh { name = "Quad", vertices = new[] { Vector3.zero, new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) }, triangles = new[] { 0, 1, 2, 0, 2, 3 } };
preview.tempMesh = quad;

Console.WriteLine("== Edit mode");
CoreDebug.PostError("Edit mode error");
// Frame runs Start once on each live behaviour that has not started yet, then Update on each
// behaviour still live.
Host.Frame();
// Passing the gizmo's object as the selection makes its enabled behaviours get
// OnDrawGizmosSelected as well as OnDrawGizmos; the other active objects get only OnDrawGizmos.
Host.DrawGizmos(gizmo.gameObject);
ShowDrawn();
Console.WriteLine($"Marker active: {marker.activeSelf}; preview singleton: {ProBuilderRenderTest.Singleton}");

Console.WriteLine("== Play mode");
// SetPlaying sets Application.isPlaying and then has Behaviour refresh each root object of the
// scene; the next line prints the marker's state after that refresh.
Host.SetPlaying(true);
Console.WriteLine($"Marker active: {marker.activeSelf}");
CoreDebug.PostError("Shown once", true);
CoreDebug.PostError("Shown once", true);
CoreDebug.PostMessage("A message");

var first = CoreDebug.PostErrorDialog("Save failed", "The disk is full.", "OK");
var second = CoreDebug.PostErrorDialog("Load failed", "The file is missing.", "Close");
// The third call repeats the first dialog's arguments while that dialog is still open; a null
// result prints as the word null.
Console.WriteLine($"Same dialog again: {CoreDebug.PostErrorDialog("Save failed", "The disk is full.", "OK")?.ToString() ?? "null"}");
foreach (var dialog in new[] { first, second }) {
    Console.WriteLine($"Dialog '{dialog.titleTextUI.text}' '{dialog.bodyTextUI.text}' '{dialog.okButtonTextUI.text}' at {dialog.transform.position} under {dialog.transform.parent.root.name}");
}
Console.WriteLine($"Modal: {CoreDebug.ModalDialogActive}");
first.OnUserClickedOK();
Console.WriteLine($"Modal after one OK: {CoreDebug.ModalDialogActive}");
second.OnUserClickedOK();
Console.WriteLine($"Modal after both: {CoreDebug.ModalDialogActive}; first dialog gone: {first == null}");

// Named references: one instance on its own, two behind a header.
var player = ScriptableObject.CreateInstance<NamedReference>();
player.name = "Player";
var door = ScriptableObject.CreateInstance<NamedReference>();
door.name = "Door";
var missing = ScriptableObject.CreateInstance<NamedReference>();
missing.name = "Missing";
new GameObject("References").AddComponent<NamedReferenceManager>();
var playerObject = new GameObject("PlayerObject");
playerObject.AddComponent<NamedReferenceInstance>().namedReference = player;
var headerObject = new GameObject("Header");
headerObject.SetActive(false);
var header = headerObject.AddComponent<NamedReferenceHeader>();
var doorInstance = new GameObject("DoorObject").AddComponent<NamedReferenceInstance>();
doorInstance.transform.SetParent(header.transform);
doorInstance.namedReference = door;
header.instances.Add(doorInstance);
headerObject.SetActive(true);

// Registered objects: tags register once the manager has started.
new GameObject("Items").AddComponent<ItemTagManager>();
foreach (var id in new[] { "sword", "shield" }) new GameObject(id).AddComponent<ItemTag>().id = id;

ToolTipManager.SetTooltip(ToolTipData.eToolTipTypes.ValueAdjustLeftRightMenuUpDown, true);
// Behaviours not yet started get Start in this frame before Update; the fixed step that follows
// finds them started and runs only FixedUpdate.
Host.Frame();
Host.FixedStep();
Console.WriteLine($"Player: {player.GetInstanceObject()}; its instance: {player.GetComponentOnInstance<NamedReferenceInstance>()}; door: {door.GetInstanceObject()}; header on: {header.enabled}");
// No instance in the scene points to this reference, and it is looked up twice; either null result
// prints as the word null.
Console.WriteLine($"Missing: {missing.GetInstanceObject()?.ToString() ?? "null"}; again: {missing.GetInstanceObject()?.ToString() ?? "null"}");
Console.WriteLine($"References: {string.Join(", ", NamedReferenceManager.GetDebugActiveObjects().Keys.Select(reference => reference.name))}");
Console.WriteLine($"Items: {string.Join(", ", ItemTagManager.Instance.ActiveItems.Select(item => item.id))}");

var toolTips = GameObject.Find("== ToolTipRuntime ==").GetComponent<ToolTipPrefab>();
// Validate calls OnValidate on each component of every tool tip entry.
foreach (var data in toolTips.toolTips) Host.Validate(data.gameObject);
ShowToolTips();
ToolTipManager.ClearToolTips();
ToolTipManager.SetTooltip(ToolTipData.eToolTipTypes.MoveUDLRAndSelect, true);
Host.Frame();
ShowToolTips();
ToolTipManager.ClearToolTips();
Host.Frame();
ShowToolTips();

Host.DrawGizmos();
ShowDrawn();

var fog = new LocalFogPass { NumBlobs = 2, EnableDistanceBlur = true, Root0 = gizmo.gameObject };
// The first run calls Setup and then Execute; fadeValue is 0.5 while Execute runs.
Host.RunCustomPass(fog, 0.5f);
// Drawn[0] is the first call recorded since ShowDrawn last cleared the list.
// CoreUtils.DrawFullScreen records its material as its first argument, so this cast holds only
// while the pass's first recorded call is that one.
var fogMaterial = (Material)Host.Drawn[0].Args[0];
Console.WriteLine($"Fog keywords: {string.Join(" ", fogMaterial.shaderKeywords)}");
ShowDrawn();
// Cleanup also clears the pass's set-up flag, so running the pass again would call Setup anew.
Host.CleanupCustomPass(fog);
Console.WriteLine($"Fog material after cleanup: {(fogMaterial ? fogMaterial.ToString() : "destroyed")}");

using (var intersector = new CustomVertexStream.RayStreamMeshIntersector(quad, quad)) {
    // The ray starts at (0.75, 0.25, -2) and runs along +z. It meets the quad's plane two units
    // on, at (0.75, 0.25, 0), a point where y < x, so it lies in the second triangle (0, 2, 3) and
    // not in (0, 1, 2).
    intersector.IntersectRayLocal(new Vector3(0.75f, 0.25f, -2), new Vector3(0, 0, 1));
    var hit = intersector.ClosestHit();
    Console.WriteLine($"Ray hits: {intersector.results.Length}; closest: triangle {hit.triangleIndex} at {hit.distance} point {hit.point} normal {hit.normal}");
}

void ShowDrawn() {
    foreach (var call in Host.Drawn) Console.WriteLine($"  {call.Call} {string.Join(" ", call.Args)}");
    Host.Drawn.Clear();
}

void ShowToolTips() {
    Console.WriteLine($"Tool tip panel active: {toolTips.toolTipUIParent.gameObject.activeSelf}");
    foreach (var data in toolTips.toolTips) {
        Console.WriteLine($"  {data.name}: {data.gameObject.activeSelf}, ui parent {(data.uiParent ? data.uiParent.activeSelf.ToString() : "none")}");
    }
}
