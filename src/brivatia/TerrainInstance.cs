/*
 * Terrain settings component for one object; it is hidden from the Add Component menu and runs in
 * edit mode. It holds serialized palette layer indices, normal-blending options, height-matching
 * options, a deformation block and a merge group, all exposed through read-only properties. The
 * static helpers treat a null or empty group name as the default group and map it to the display
 * name held in DefaultMergeGroupNiceName.
 */
using UnityEngine;

namespace brivatia {
[AddComponentMenu("")]
[ExecuteInEditMode]
public class TerrainInstance : MonoBehaviour {
    /// <summary>
    /// Returns the stored array itself, so a caller that changes its elements changes the
    /// serialized data.
    /// </summary>
    public int[] DefaultTerrainPaletteLayers {
        get { return defaultTerrainPaletteLayers; }
    }

    public int[] PaletteLayerOverrideIndex {
        get { return paletteLayerOverrideIndex; }
    }

    public bool NormalBlendingSource { get { return normalBlendingSource; } }

    public bool NormalBlending { get { return normalBlending; } }

    public bool OnlyBlendMatchingLayers { get { return onlyBlendMatchingLayers; } }

    public float NormalBlendingStrength { get { return normalBlendingStrength; } }

    public float NormalBlendingHeightOffset { get { return normalBlendingHeightOffset; } }

    public float NormalBlendingHeightScale { get { return normalBlendingHeightScale; } }

    public float MaxBlendAngle { get { return maxBlendAngle; } }

    public float MaxBlendDifferenceAngle { get { return maxBlendDifferenceAngle; } }

    public bool HeightMatching { get { return terrainHeightMatching; } }

    public float TerrainHeightMatchingOffset { get { return terrainHeightMatchingOffset; } }

    public TerrainInstanceDeformation TerrainInstanceDeformation { get { return terrainInstanceDeformation; } }

    /// <summary>
    /// Serialized arrays start empty rather than null, so the properties return zero-length arrays
    /// on a new component.
    /// </summary>
    [SerializeField]
    private int[] defaultTerrainPaletteLayers = new int[0];

    [SerializeField]
    private int[] paletteLayerIndexOverrides = new int[0];

    [SerializeField]
    private int[] paletteLayerOverrideIndex = new int[0];

    [SerializeField]
    [Tooltip("Other objects will blend with this object.")]
    private bool normalBlendingSource = false;

    [SerializeField]
    [Tooltip("Blend this objects normals with any underlying blend source.")]
    private bool normalBlending = false;

    [SerializeField]
    [Tooltip("Normals will only blend if the terrain layer matches.")]
    private bool onlyBlendMatchingLayers = true;

    /// <summary>
    /// Range limits only Inspector editing to 0..1; values set from code are not clamped.
    /// </summary>
    [SerializeField]
    [Range(0.0f, 1.0f)]
    private float normalBlendingStrength = 1;

    [SerializeField]
    [Tooltip("Offsets where the normal blending starts on the mesh.")]
    private float normalBlendingHeightOffset = 0.0f;

    /// <summary>
    /// Min keeps Inspector edits at zero or above; the default is 1.
    /// </summary>
    [SerializeField]
    [Tooltip("The size of the normal blend in height. Smaller number is a tighter blend, larger is softer.")]
    [Min(0.0f)]
    private float normalBlendingHeightScale = 1.0f;

    /// <summary>
    /// Limited to 0..180 degrees in the Inspector. The default of 180 covers every possible angle
    /// between two normals.
    /// </summary>
    [SerializeField]
    [Tooltip("The max angle difference between the source normal and the vertex normal for there to be a blend.")]
    [Range(0.0f, 180.0f)]
    private float maxBlendAngle = 180.0f;

    /// <summary>
    /// Uses the same 0..180 Inspector range, with a default of 0.
    /// </summary>
    [SerializeField]
    [Range(0.0f, 180.0f)]
    private float maxBlendDifferenceAngle = 0.0f;

    [SerializeField]
    [Tooltip("Offsets the height of the mesh to match the terrain.")]
    private bool terrainHeightMatching = false;

    [SerializeField]
    [Tooltip("Offsets the terrain height matching")]
    private float terrainHeightMatchingOffset = 0.0f;



    /// <summary>
    /// Created inline so a new component always starts with a deformation block.
    /// </summary>
    [SerializeField]
    private TerrainInstanceDeformation terrainInstanceDeformation = new TerrainInstanceDeformation();

	public string MergeGroup {
		get { return mergeGroup; }
    }

	public bool AllowMerging {
		get { return allowMerging; }
    }

	[SerializeField]
	private string mergeGroup = "";

	[SerializeField]
    private bool allowMerging = true;

	public static readonly string DefaultMergeGroupNiceName = "Default";

	/// <summary>
	/// Null and empty both count as default; for example "" gives true, while "Rocks" gives false.
	/// </summary>
	public static bool IsDefaultMergeGroup(string group) {
		if (string.IsNullOrEmpty(group)) return true;
		return false;
	}
	/// <summary>
	/// Non-default names pass through unchanged; only the default group maps to
	/// DefaultMergeGroupNiceName.
	/// </summary>
	public static string MergeGroupNiceName(string group) {
		if (IsDefaultMergeGroup(group)) {
			return DefaultMergeGroupNiceName;
		}
		return group;
	}

}
}
