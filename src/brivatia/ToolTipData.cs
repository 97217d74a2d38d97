using UnityEngine;

// This goes on a game object that has a panel in the UI as a child.
// This object has a tag on it - add these tags to the list and the tool tip manager will activate and deactivate the given tool tip if we're using controller input.
// Better to add these objects to the prefab so we control when they're kept / destroyed.

namespace brivatia {
public class ToolTipData : MonoBehaviour {
	public enum eToolTipTypes {
		None,
		MoveUDLRAndSelect,
		MenuUDAndSelect,
		ValueAdjustLeftRightMenuUpDown
	}

	public eToolTipTypes type;

	[Header("What gets activated to show tool tip - leave blank for this game object")]
	public GameObject uiParent;


	/// <summary>
	/// Keeps the object name in step with the type, such as tt_MenuUDAndSelect. The name changes in
	/// the editor whenever a value is edited.
	/// </summary>
	void OnValidate() {
		TryUpdateName();
    }

	void TryUpdateName() {
		string newName = string.Format("tt_{0}", type.ToString());
		if (name != newName) name = newName;
    }

}
}
