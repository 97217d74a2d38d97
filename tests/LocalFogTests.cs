/*
 * Tests LocalFogPass through Host.RunCustomPass, which records the full-screen draw the pass
 * makes. It checks the material built from the FullScreen/LocalFog shader, the single blob keyword
 * clamped to _BLOB1 through _BLOB4, the per-blob rows of the colour, position and sculpt matrices,
 * and the distance blur pass and keyword. It also checks the errors logged when the shader file is
 * absent.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LocalFogTests : SceneTest {
    /// <summary>
    /// Run clears the record first so each check sees only its own draw; Single throws unless
    /// exactly one draw was recorded, and Args[0] is the material.
    /// </summary>
    static Material Run(LocalFogPass pass, float fade = 1) {
        Host.Drawn.Clear();
        Host.RunCustomPass(pass, fade);
        return (Material)Host.Drawn.Single().Args[0];
    }

    static int Id(string name) => Shader.PropertyToID(name);

    static string[] Blobs(Material material) => material.shaderKeywords.Where(keyword => keyword.StartsWith("_BLOB")).ToArray();

    [Fact]
    public void PassDrawsFullScreenWithOneBlobKeywordAndCleanupDestroysTheMaterial() {
        var pass = new LocalFogPass { NumBlobs = 2 };
        var material = Run(pass);

        // The second argument is the shader pass, 0 without distance blur.
        Assert.Equal(new object[] { material, 0 }, Host.Drawn.Single().Args);
        Assert.Equal("FullScreen/LocalFog", material.shader.name);
        Assert.Equal(new[] { "_BLOB2" }, material.shaderKeywords);

        Host.CleanupCustomPass(pass);
        // == is used because Destroy leaves the reference set but makes == null true.
        Assert.True(material == null);
    }

    [Fact]
    public void MatricesHoldEachBlobsColourPositionAndFlooredScaleWithTheFadeValue() {
        var root = Make("Root");
        root.transform.position = new Vector3(10, 0, 0);
        var pass = new LocalFogPass { Inner1 = new Color(0.1f, 0.2f, 0.3f, 0.4f), Root1 = root, Scale0 = 0, Squish0 = new Vector3(0, 1, 3) };
        var material = Run(pass, 0.75f);

        var colours = material.GetMatrix(Id("_ColourInner"));
        // Each blob takes one row of a matrix, so blob 1's inner colour fills row 1 of
        // _ColourInner.
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f }, new[] { colours.m10, colours.m11, colours.m12, colours.m13 });
        var positions = material.GetMatrix(Id("_Pos"));
        // Blob 0 has no root and sits at the origin with w 1; row 1 holds blob 1's position.
        Assert.Equal(new[] { 0f, 0, 0, 1, 15, 0, 0, 1 }, new[] { positions.m00, positions.m01, positions.m02, positions.m03, positions.m10, positions.m11, positions.m12, positions.m13 });
        var sculpt = material.GetMatrix(Id("_Sculpt"));
        // Blob 0's scale of 0 is expected as 1 in m00, and the fade of 0.75 appears in column 3 of
        // both rows; values are rounded to 4 places.
        Assert.Equal(new[] { 1f, 100, 300, 0.75f, 0.5f, 0.75f }, new[] { sculpt.m00, sculpt.m01, sculpt.m02, sculpt.m03, sculpt.m10, sculpt.m13 }.Select(value => MathF.Round(value, 4)));
    }

    [Fact]
    public void BlobCountIsClampedToOneToFourAndTheEarlierKeywordIsCleared() {
        var pass = new LocalFogPass { NumBlobs = 0 };
        // A count of 0 gives _BLOB1.
        Assert.Equal(new[] { "_BLOB1" }, Blobs(Run(pass)));

        pass.NumBlobs = 9;
        // A count of 9 gives _BLOB4, and finding only one _BLOB keyword shows the _BLOB1 from the
        // earlier run was cleared.
        Assert.Equal(new[] { "_BLOB4" }, Blobs(Run(pass)));
    }

    [Fact]
    public void DistanceBlurDrawsPassOneWithItsKeywordAndValues() {
        var pass = new LocalFogPass { EnableDistanceBlur = true, DistanceBlurSize = 3, DistanceBlurPlane = new Vector2(2, 30), DistanceBlurFalloff = new Vector2(0.1f, 0.5f) };
        var material = Run(pass);

        // Pass 1 is drawn with distance blur on, where the first test saw pass 0.
        Assert.Equal(1, Host.Drawn.Single().Args[1]);
        Assert.True(material.IsKeywordEnabled("_DISTANCE_FUZZ"));
        Assert.Equal(3, material.GetInt(Id("_BlurLOD")));
        // _BlurConfig packs the plane into x,y and the falloff into z,w.
        Assert.Equal(new Vector4(2, 30, 0.1f, 0.5f), material.GetVector(Id("_BlurConfig")));
    }

    [Fact]
    public void WithoutTheShaderAnErrorIsLoggedAndNothingDrawn() {
        // The shader file is moved away from the test output folder and put back in finally, so a
        // failing run still restores it for later tests.
        string shader = Path.Combine(AppContext.BaseDirectory, "LocalFog.shader");
        File.Move(shader, shader + ".away");
        try {
            Host.RunCustomPass(new LocalFogPass(), 1);
        }
        finally {
            File.Move(shader + ".away", shader);
        }

        Assert.Empty(Host.Drawn);
        // Two errors are logged and no draw is made.
        Assert.Equal(new[] { LogType.Error, LogType.Error }, Host.Logged.Select(entry => entry.type));
    }
}
