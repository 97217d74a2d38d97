using System.Collections.Generic;
using UnityEngine;

/* Use this to speed up named reference registration, so they don't all have to do it every frame.
	When this game object is activated it will register these named references
 */

namespace brivatia {
public class NamedReferenceHeader : MonoBehaviour
{
	public List<NamedReferenceInstance> instances;

	/// <summary>
	/// If the manager is not ready yet, Update keeps retrying.
	/// </summary>
	void Awake() {
		OnRegister();
	}

	// Needed if some objects are created first
	void Update() {
		OnRegister();
	}


	void OnRegister() {
		if (!NamedReferenceManager.IsReady) return;
		foreach(var instance in instances) {
			if (instance) instance.OnRegister();
        }
		// Turning the component off stops the per-frame retries once registration has happened.
		enabled = false;
    }
}
}
