/*
 * Drives the static ToolTipManager and checks the ToolTipPrefab on "== ToolTipRuntime ==". After a
 * Host.Frame, the panel and each entry are active only for types still set true, and an entry with
 * a uiParent toggles that parent instead. Validating a ToolTipData renames its object to "tt_"
 * plus its type.
 */
using System.Linq;
using brivatia;
using UnityEngine;
using Xunit;
using Types = brivatia.ToolTipData.eToolTipTypes;

public class ToolTipTests : SceneTest {
    static ToolTipPrefab Runtime() {
        // Clears the wanted tooltips first, because the manager's state is static and outlives
        // each test.
        ToolTipManager.ClearToolTips();
        return GameObject.Find("== ToolTipRuntime ==").GetComponent<ToolTipPrefab>();
    }

    /// <summary>
    /// Single throws unless the runtime holds exactly one entry of the type.
    /// </summary>
    static ToolTipData Entry(ToolTipPrefab runtime, Types type) => runtime.toolTips.Single(data => data.type == type);

    [Fact]
    public void PanelAndEntriesFollowTheWantedToolTips() {
        var runtime = Runtime();
        ToolTipManager.SetTooltip(Types.MoveUDLRAndSelect, true);
        ToolTipManager.SetTooltip(Types.MenuUDAndSelect, true);
        // Setting a type false after true withdraws it, so only MoveUDLRAndSelect stays wanted.
        ToolTipManager.SetTooltip(Types.MenuUDAndSelect, false);
        Host.Frame();

        Assert.True(runtime.toolTipUIParent.gameObject.activeSelf);
        Assert.True(Entry(runtime, Types.MoveUDLRAndSelect).gameObject.activeSelf);
        Assert.False(Entry(runtime, Types.MenuUDAndSelect).gameObject.activeSelf);

        ToolTipManager.ClearToolTips();
        Host.Frame();
        Assert.False(runtime.toolTipUIParent.gameObject.activeSelf);
        Assert.False(Entry(runtime, Types.MoveUDLRAndSelect).gameObject.activeSelf);
    }

    [Fact]
    public void AnEntryWithAUiParentTurnsThatOnAndOffInsteadOfItself() {
        var entry = Entry(Runtime(), Types.ValueAdjustLeftRightMenuUpDown);
        ToolTipManager.SetTooltip(Types.ValueAdjustLeftRightMenuUpDown, true);
        Host.Frame();
        Assert.True(entry.uiParent.activeSelf);

        ToolTipManager.SetTooltip(Types.ValueAdjustLeftRightMenuUpDown, false);
        Host.Frame();
        Assert.False(entry.uiParent.activeSelf);
        Assert.True(entry.gameObject.activeSelf);
    }

    [Fact]
    public void OnValidateNamesTheObjectAfterItsType() {
        var data = Make("Entry").AddComponent<ToolTipData>();
        data.type = Types.MenuUDAndSelect;
        Host.Validate(data.gameObject);
        Assert.Equal("tt_MenuUDAndSelect", data.gameObject.name);
    }
}
