/*
 * Checks TerrainInstance's merge-group helpers: a new component's MergeGroup is shown as
 * "Default", null counts as the default group, and "Rocks" is neither default nor renamed.
 */
using brivatia;
using Xunit;

public class TerrainInstanceTests : SceneTest {
    [Fact]
    public void NullOrEmptyMergeGroupIsTheDefaultGroupShownAsDefault() {
        var terrain = Make("Terrain").AddComponent<TerrainInstance>();

        Assert.Equal("Default", TerrainInstance.MergeGroupNiceName(terrain.MergeGroup));
        Assert.True(TerrainInstance.IsDefaultMergeGroup(null));
        Assert.False(TerrainInstance.IsDefaultMergeGroup("Rocks"));
        Assert.Equal("Rocks", TerrainInstance.MergeGroupNiceName("Rocks"));
    }
}
