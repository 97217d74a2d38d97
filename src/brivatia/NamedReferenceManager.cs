/*
 * Scene-wide registry that maps each NamedReference asset to the instance currently registered for
 * it. The last manager to run Awake becomes the static singleton, and IsReady reports whether one
 * exists. The static Find and Register calls forward to it and post errors through CoreDebug when
 * it is missing. Registering a key that is already present replaces the earlier instance, so the
 * newest registrant wins.
 */
using System.Collections.Generic;
using UnityEngine;

namespace brivatia {
public class NamedReferenceManager : MonoBehaviour
{
	private static NamedReferenceManager singleton;

	Dictionary<NamedReference, NamedReferenceInstance> activeObjects = new Dictionary<NamedReference, NamedReferenceInstance>();

	public bool showMeTheReferences = false;

	void Awake() {
		singleton = this;
	}
	public static bool IsReady { 
		get { 
			return singleton != null; 
		} 
	}

	public static Dictionary<NamedReference, NamedReferenceInstance> GetDebugActiveObjects() {
		if (!singleton) return null;
		return singleton.activeObjects;
    }

	public static NamedReferenceInstance Find(NamedReference reference, bool showErrorIfNotFound=true) {
		if (reference == null) return null;

		if (singleton)	return singleton._Find(reference, showErrorIfNotFound);
		CoreDebug.PostError(string.Format("Cannot find NamedReference {0} NamedReferenceManager not ready", reference.name), true);
		return null;
	}

    /// <summary>
    /// An entry whose instance has been destroyed compares equal to null under Unity's object
    /// rules. It is therefore reported as not found even though the key stays in the dictionary.
    /// </summary>
    NamedReferenceInstance _Find(NamedReference reference, bool showErrorIfNotFound) {
		if (activeObjects.ContainsKey(reference)) {
			NamedReferenceInstance instance = activeObjects[reference];
			if (instance != null) return instance;
        }
		if (showErrorIfNotFound) {
			CoreDebug.PostError(string.Format("Cannot find NamedReference {0}", reference.name), true);
		}
		return null;
    }

	public static void Register(NamedReferenceInstance instance, bool active) {
		if (singleton)	singleton._Register(instance, active);
		else {
			// Removal with no manager is silent; only additions report an error.
			if (active) {
				CoreDebug.PostError(string.Format("NamedReferenceManager does not exist ! {0}", instance.name), true);
			}
		}
	}

    void _Register(NamedReferenceInstance instance, bool active) {
		if (instance.namedReference == null) {
			CoreDebug.PostError(string.Format("NamedRef {0} {1} has blank reference!", instance.name, active ? "(Add)" : "(Remove)"), false);
			return;
        }

		if (active) {
			// make sure we're not replacing entries by accident
			if (activeObjects.ContainsKey(instance.namedReference)) {
				activeObjects.Remove(instance.namedReference);
			}

			activeObjects.Add(instance.namedReference, instance);
		}

		else {
			if (activeObjects.ContainsKey(instance.namedReference)) {
				// Only the instance stored under the key may remove it. For example, if A
				// registers and then B registers under the same key, A unregistering later leaves
				// B in place.
				if (activeObjects[instance.namedReference] != instance) {
					// this means we're removing when an instance overwrote it on active
					return;
                }
				activeObjects.Remove(instance.namedReference);
            }
		}
    }


}
}
