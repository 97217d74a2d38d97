/*
 * Empty class with only a parameterless constructor and no state.
 */
using UnityEngine;

namespace brivatia {
public class TerrainMesh
{
    public TerrainMesh() {
    }
}
}
