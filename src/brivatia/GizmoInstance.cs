using UnityEngine;

namespace brivatia {
public class GizmoInstance : MonoBehaviour {
    public GizmoDrawing drawing;

    /// <summary>
    /// Drawing at 0.9, 1.0 and 1.1 gives three nested copies, which marks the selection.
    /// </summary>
    private void OnDrawGizmosSelected() {
        OnDraw(0.9f);
        OnDraw(1.0f);
        OnDraw(1.1f);
    }

    private void OnDrawGizmos() {
        OnDraw(1.0f);
    }

    // Scale our drawing, in case we have a long set of lines
    public float scale = 1.0f;

	// If this is above zero then show a light box at this transform's location
    public float showRootScale = 0.1f;


    private void OnDraw(float masterScale) {
        if (drawing) {
            drawing.OnDraw(transform, scale * masterScale);
        }

        // Zero or a negative value hides the root box.
        if (showRootScale > 0) {
            Gizmos.DrawWireCube(transform.position, showRootScale * Vector3.one);
        }
    }
}
}
