/*
 * Types for drawing a set of meshes relative to a placement transform. A definition holds a parent
 * transform and lists of meshes, renderers and materials, and can combine a child's world pose
 * with a master position, rotation and scale into a TRS matrix; its two draw methods have empty
 * bodies. The instance component runs in both edit and play mode and sends both gizmo callbacks
 * into an overridable DrawWithGizmos, passing whether the object is selected. Its base
 * GetDefinitions returns an empty list, and IsEditor is always false. A runtime record pairs a
 * definition with one placement.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace brivatia {
    #region Definition
    public class EditorOnlyVisualisationDefinition {
        public Transform parent;
        private const float internalGizmoRenderScale = 1f;

        public List<Mesh> meshes = new List<Mesh>();
        public List<MeshRenderer> meshRenderers = new List<MeshRenderer>();
        public List<Material> meshMaterials = new List<Material>();
        public List<SkinnedMeshRenderer> skinnedMeshRenderers = new List<SkinnedMeshRenderer>();

        public Vector3 position = Vector3.zero;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 scale = new Vector3(1, 1, 1);

        public static Material selectionMaterial;

        public EditorOnlyVisualisationDefinition(Transform _parent) {
            parent = _parent;
        }

        /// <summary>
        /// Multiplies the child's local scale by each ancestor's local scale, working upward. It
        /// stops at the scene root, after the first ancestor equal to parent (whose own scale is
        /// still included), or after 17 ancestors. Example: a child at (2,2,2) whose direct parent
        /// is parent with scale (3,1,1) gives (6,2,2).
        /// </summary>
        Vector3 FindScale(Transform child) {
            Vector3 resultScale = child.localScale;
            int checkDepth = 0;
            while (child.parent) {
                child = child.parent;
                resultScale.x *= child.localScale.x;
                resultScale.y *= child.localScale.y;
                resultScale.z *= child.localScale.z;
                checkDepth += 1;
                if ((child == parent) || (checkDepth > 16)) {
                    break;
                }
            }
            return resultScale;
        }

        /// <summary>
        /// Re-expresses prefabTransform relative to a root given by root_position and the inverse
        /// root rotation, then places that relative pose at the master position and rotation. Scale
        /// is the accumulated hierarchy scale times masterScale, component by component. A null
        /// prefabTransform counts as origin, identity rotation and unit scale. Example: a prefab at
        /// (1,0,0), root at the origin with identity rotation, master rotation 90 degrees about Y
        /// and master position (0,0,5) gives finalPosition (0,0,4). The out values and the returned
        /// matrix describe the same pose.
        /// </summary>
        Matrix4x4 CalcMatrix(Transform prefabTransform, Vector3 masterPosition, Quaternion masterRotation, Vector3 masterScale, Vector3 root_position, Quaternion inv_root_rotation, out Vector3 finalPosition, out Quaternion finalRotation, out Vector3 finalScale) {
            Vector3 prefabTransformPosition = (prefabTransform ? prefabTransform.position : Vector3.zero);
            Quaternion prefabTransformRotation = (prefabTransform ? prefabTransform.rotation : Quaternion.identity);

            finalPosition = (masterRotation * inv_root_rotation * (prefabTransformPosition - root_position)) + masterPosition;
            finalRotation = masterRotation * (inv_root_rotation * (prefabTransformRotation));

            finalScale = prefabTransform ? FindScale(prefabTransform) : new Vector3(1, 1, 1);
            finalScale.x *= masterScale.x;
            finalScale.y *= masterScale.y;
            finalScale.z *= masterScale.z;

            return Matrix4x4.TRS(finalPosition, finalRotation, finalScale);
        }

        public void GizmoOnDrawInEditor(Vector3 masterPosition, Quaternion masterRotation, Vector3 masterScale, Camera camera, bool showHighlight) {
        }

        public void OnDrawInEditor(Vector3 masterPosition, Quaternion masterRotation, Vector3 masterScale, Camera camera, bool showHighlight) {
        }

    }
    #endregion

    #region Instance
    [ExecuteAlways]
    public class EditorOnlyVisualisationInstance : MonoBehaviour {
        protected bool IsEditor => false;

        /// <summary>
        /// Override point: callDepth and the master pose are passed through for subclasses, and the
        /// base result is a new empty list rather than null.
        /// </summary>
        protected virtual List<EditorOnlyVisualisationRuntime> GetDefinitions(int callDepth, Vector3 masterPosition, Quaternion masterRotation, Vector3 masterScale) {
            return new List<EditorOnlyVisualisationRuntime>();
        }

        void DrawWithCamera(ScriptableRenderContext context, Camera camera) {
        }

        private void OnDrawGizmos() {
            DrawWithGizmos(false);
        }

        /// <summary>
        /// When the object is selected, Unity calls this in addition to OnDrawGizmos, so
        /// DrawWithGizmos runs with false and then with true.
        /// </summary>
        private void OnDrawGizmosSelected() {
            DrawWithGizmos(true);
        }

        protected virtual void DrawWithGizmos(bool selected) {
        }

        protected virtual void OnPostDrawWithCamera(Camera camera) {
        }

    }
    #endregion

    #region EditorOnlyVisualisationRuntime
    /// <summary>
    /// Plain record that ties a shared definition to one position, rotation and scale, so the same
    /// definition can appear at several placements.
    /// </summary>
    public class EditorOnlyVisualisationRuntime {
        public EditorOnlyVisualisationDefinition definition;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;

        public EditorOnlyVisualisationRuntime(EditorOnlyVisualisationDefinition _definition, Vector3 _position, Quaternion _rotation, Vector3 _scale) {
            definition = _definition;
            position = _position;
            rotation = _rotation;
            scale = _scale;
        }
    }
    #endregion

}
