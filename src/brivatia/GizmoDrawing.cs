using System;
using System.Collections.Generic;
using UnityEngine;

namespace brivatia {
/// <summary>
/// Draws line strips from shared vertices. In edit mode they are drawn as gizmos; in play mode they
/// go through Debug.DrawLine.
/// </summary>
public class GizmoDrawing : MonoBehaviour {
    // Scale our drawing, in case we have a long set of lines
    public float scale = 1.0f;

    // Used to draw our gizmos, paired with segments (each of which is pairs of indices)
    public Vector3[] vertices;

    // Cached list of vertices
    private Vector3[] worldVertices;

    // The gizmo data - segments we want to draw
    public List<Segment> segments; 

    // Data describing how to draw as a line strip - indices (converted to vertices) and a colour
    [Serializable]
    public class Segment {
        /// <summary>
        /// Consecutive indices form one line, so n indices draw n-1 lines. Each index must be
        /// within the vertices array.
        /// </summary>
        public int[] indices;

        // Colour to draw this segment as
        public Color colour = Color.white;
    }

    void OnDrawGizmos() {
        OnDraw(transform);
    }

	public Color MakeColor(Color colour, float alpha) { return new Color(colour.r, colour.g, colour.b, alpha); }

    void DrawSegment(Segment segment, float alpha) {
        bool runtime = Application.isPlaying;
        Color colour = MakeColor(segment.colour, alpha);

        if (!runtime) {
            Gizmos.color = colour;
        }
        // -1 marks that no earlier point exists yet, so the first index only starts the strip.
        int lastIndex = -1;
        foreach (int index in segment.indices) {
            if (lastIndex != -1) {
                Vector3 v1 = worldVertices[lastIndex];
                Vector3 v2 = worldVertices[index];
                if (!runtime) {
                    Gizmos.DrawLine(v1, v2);
                } else {
                    // A duration of 0 shows the line for a single frame only, so it has to be
                    // redrawn every frame. False draws it without depth testing.
                    Debug.DrawLine(v1, v2, colour, 0, false);
                }
            }
            lastIndex = index;
        }
    }

    /// <summary>
    /// The component scale and the per-call scale multiply together. Example: 2 times 0.5 leaves
    /// the vertex at unit size before rotation.
    /// </summary>
    Vector3 CalcWorldVertex(Vector3 position, Quaternion rotation, Vector3 modelVertex, float inScale) {
        return rotation * (modelVertex * scale * inScale) + position;
    }

    public void OnDraw(Vector3 position, Quaternion rotation, float scale = 1, float alpha = 1.0f) {
        // Draw our gizmos

        // Convert local space coords to world space
        worldVertices = new Vector3[vertices.Length];
        for (int i = 0; i < vertices.Length; i++) {
            worldVertices[i] = CalcWorldVertex(position, rotation, vertices[i], scale);
        }

        // Draw our segments
        foreach (Segment segment in segments) {
            DrawSegment(segment, alpha);
        }
    }

    public void OnDraw(Transform owner, float scale = 1.0f, float alpha = 1.0f) {
        // Resolve our starting transform and call our main routine
        OnDraw(owner.position, owner.rotation, scale, alpha);
    }
}
}
