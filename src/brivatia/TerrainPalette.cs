/*
 * ScriptableObject palette of up to maxNumLayers terrain layers. Each layer index has a name, a
 * colour gradient and a Vector4 of data, held in parallel arrays sized maxNumLayers. Beside these
 * sit a gradient texture, a data texture and a material. Every getter returns the stored
 * reference, and the constants fix the layer count, texture sizes and default layer data.
 */
using UnityEngine;

namespace brivatia {
public class TerrainPalette : ScriptableObject
{
    [System.Serializable]
    public class TerrainPaletteData {
        [SerializeField]
        private string[] layerNames = new string[maxNumLayers];
        public string[] LayerNames {
            get { return layerNames;  }
        }

        [SerializeField]
        private Gradient[] layerColour = new Gradient[maxNumLayers];
        public Gradient[] LayerColour {
            get { return layerColour;  }
        }

        [SerializeField]
        private Vector4[] layerVectorData = new Vector4[maxNumLayers];
        public Vector4[] LayerVectorData {
            get { return layerVectorData;  }
        }

        [SerializeField]
        private Texture2D gradientTexture;
        public Texture2D GradientTexture {
            get { return gradientTexture; }
        }

        [SerializeField]
        private Texture2D dataTexture;
        public Texture2D DataTexture {
            get { return dataTexture; }
        }

        [SerializeField]
        private Material material;
        public Material Material {
            get { return material; }
        }
    }

    public TerrainPaletteData Data {
        get { return terrainPaletteData; }
    }

    [SerializeField]
    private TerrainPaletteData terrainPaletteData = new TerrainPaletteData();

    public const string defaultTerrainPalettePath = "Assets/Art/Environment/Terrain/DefaultTerrainPalette.terp";

    // how many layers we support
    public const int maxNumLayers = 128;

    // how big a gradient image (each row of this is a layer)
    public const int gradientImageSize = 128;

    // how big a data image
    public const int dataImageSize = 16;

    public const int maxNumDetailTextures = 16;

    public static readonly Vector4 defaultLayerData = new Vector4(1.0f, 0, 0, 0);
}
}
