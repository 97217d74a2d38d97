using System.Collections.Generic;
using brivatia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: the prefab assets that the scripts load from Resources. In the game they are
/// built in the editor; here they are made once as plain objects and registered with the host.
/// </summary>
public static class Prefabs {
    public static void Register() {
        if (Resources.Load<CoreDebugPrefab>("CoreDebugPrefab")) return;

        // The dialog's root holds the dialog, and its three labels are children.
        var dialog = NewAsset("DebugMessageDialog", null).AddComponent<CoreDebugMessageDialog>();
        dialog.parent = dialog.gameObject;
        dialog.titleTextUI = Child<Text>(dialog.transform, "Title");
        dialog.bodyTextUI = Child<Text>(dialog.transform, "Body");
        dialog.okButtonTextUI = Child<Text>(dialog.transform, "OK");
        dialog.okButtonTextUI.text = "OK";

        var coreDebug = NewAsset("CoreDebugPrefab", "CoreDebugPrefab").AddComponent<CoreDebugPrefab>();
        coreDebug.dialogParent = Child<Transform>(coreDebug.transform, "Canvas");
        coreDebug.debugMessageDialog = dialog;

        // The panel holds an entry for each tool tip type; the last one shows a child panel of its own.
        var toolTips = NewAsset("ToolTipsPrefab_xbox", "ToolTips/ToolTipsPrefab_xbox").AddComponent<ToolTipPrefab>();
        toolTips.toolTipUIParent = Child<Transform>(toolTips.transform, "Panel");
        toolTips.toolTips = new List<ToolTipData>();
        foreach (var type in new[] { ToolTipData.eToolTipTypes.MoveUDLRAndSelect, ToolTipData.eToolTipTypes.MenuUDAndSelect, ToolTipData.eToolTipTypes.ValueAdjustLeftRightMenuUpDown }) {
            var data = Child<ToolTipData>(toolTips.toolTipUIParent, "ToolTip");
            data.type = type;
            toolTips.toolTips.Add(data);
        }
        toolTips.toolTips[2].uiParent = Child<Transform>(toolTips.toolTips[2].transform, "Hint").gameObject;
    }

    static GameObject NewAsset(string name, string resourcesPath) {
        var root = new GameObject(name);
        Host.MakePrefab(root, resourcesPath);
        return root;
    }

    static T Child<T>(Transform parent, string name) where T : Component {
        var child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }
}
