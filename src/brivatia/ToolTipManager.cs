/*
 * Static manager, created on first use, that keeps the set of wanted tooltip types and shows the
 * matching entries of a shared tooltip prefab. The first ClearToolTips or SetTooltip call creates
 * the manager and loads, instantiates and keeps the prefab across scene loads; later calls retry
 * the load while the prefab is missing. OnStaticUpdate does nothing until the manager exists. Each
 * update shows the UI parent only when some tooltip is wanted, and switches each prefab entry on
 * or off by whether its type is in the set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace brivatia {
// call ClearToolTips use SetTooltip and call OnUpdate from somewhere/some static time.
public class ToolTipManager {
	private static ToolTipManager instance;

	private List<ToolTipData.eToolTipTypes> currentToolTips = new List<ToolTipData.eToolTipTypes>();
	private ToolTipPrefab toolTipPrefabRuntime;

	private const string AssetPath = "ToolTips/ToolTipsPrefab_xbox";

	static bool EnsureAlive() {
		if (instance == null) {
			instance = new ToolTipManager();
		}

		if (instance != null) {
			if (instance.toolTipPrefabRuntime == null) {
				var toolTipPrefab = Resources.Load<ToolTipPrefab>(AssetPath);

				if (toolTipPrefab) {
					instance.toolTipPrefabRuntime = GameObject.Instantiate(toolTipPrefab);
					if (instance.toolTipPrefabRuntime) {
						GameObject.DontDestroyOnLoad(instance.toolTipPrefabRuntime.gameObject);
						instance.toolTipPrefabRuntime.gameObject.name = "== ToolTipRuntime ==";
					}
				}
			}
		}

		return instance != null;
	}

	public static void ClearToolTips() {
		if (!EnsureAlive()) return;

		instance.currentToolTips.Clear();
	}

	/// <summary>
	/// The list is used as a set: adding a type already present or removing one that is absent
	/// changes nothing.
	/// </summary>
	public static void SetTooltip(ToolTipData.eToolTipTypes toolTip, bool wanted) {
		if (!EnsureAlive()) return;

		if (wanted) {
			if (!instance.currentToolTips.Contains(toolTip)) { 
				instance.currentToolTips.Add(toolTip);
			} 
		}
		else {
			if (instance.currentToolTips.Contains(toolTip)) {
				instance.currentToolTips.Remove(toolTip);
			}
		}
	}

	public static void OnStaticUpdate(float elapsed) {
		if (instance!=null) instance.OnUpdate(elapsed);
	}
	
	public void OnUpdate(float elapsed) {
		bool anyActive = currentToolTips.Count > 0;

		toolTipPrefabRuntime.toolTipUIParent.gameObject.SetActive(anyActive);
		UpdateToolTipData(toolTipPrefabRuntime);
	}

	void UpdateToolTipData(ToolTipPrefab data) {

		for (int i = 0; i < data.toolTips.Count; ++i) {
			// Entries without a uiParent switch their own GameObject on or off instead.
			bool shouldBeActive = currentToolTips.Contains(data.toolTips[i].type);
			((data.toolTips[i].uiParent) ? data.toolTips[i].uiParent : data.toolTips[i].gameObject).SetActive(shouldBeActive);
		}


	}
}
}
