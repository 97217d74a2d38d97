/*
 * Edit-mode component that claims the static Singleton slot on every Update. During gizmo drawing
 * it submits tempMesh with material at its own transform on layer 0.
 */
using UnityEngine;

namespace brivatia {
[ExecuteInEditMode]
public class ProBuilderRenderTest : MonoBehaviour
{
    private static ProBuilderRenderTest _instance;
    public static ProBuilderRenderTest Singleton { get { return _instance; } }

    public Mesh tempMesh;
    public Material material;

    void Update() {
        _instance = this;
    }

    private void OnDrawGizmos() {
        if (tempMesh) {
            Graphics.DrawMesh(tempMesh, transform.position, transform.rotation, material, 0);
        }
    }

}
}
