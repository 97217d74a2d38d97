/*
 * Holds the tooltip entries and their UI parent, and drives ToolTipManager updates from its own
 * Update every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace brivatia {
public class ToolTipPrefab : MonoBehaviour {
	[Header("Here we have the tool tips instances - ")]
	public List<ToolTipData> toolTips;
	public Transform toolTipUIParent;

	void Update() {

		ToolTipManager.OnStaticUpdate(Time.deltaTime);
    }


}
}
