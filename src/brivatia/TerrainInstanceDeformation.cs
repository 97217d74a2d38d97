/*
 * Serializable settings block for deforming a terrain instance. It holds an on/off flag exposed
 * read-only, an X or Z axis, and three offset vectors that start at zero.
 */
using UnityEngine;

namespace brivatia {
[System.Serializable]
public class TerrainInstanceDeformation {
    public enum Axis {
        X, 
        Z
    }

    private TerrainInstance terrainInstance;
    [SerializeField]
    private bool deformationEnabled;
    public bool DeformationEnabled { get { return deformationEnabled; } }

    [SerializeField]
    [Tooltip("Which axis the deformation should run along")]
    private Axis deformationAxis;
    [SerializeField]
    public Vector3[] offsets = new Vector3[3] { Vector3.zero, Vector3.zero, Vector3.zero };
}
}
