/*
 * Component that registers its object with NamedReferenceManager under its namedReference asset.
 * Registration is retried from Awake and every Update until the manager exists, and isRegistered
 * makes it happen once. Unregistering happens on destroy, and on disable only when
 * keepRegisteredWhenDisabled is false.
 */
using UnityEngine;

namespace brivatia {
public class NamedReferenceInstance : MonoBehaviour
{
	public NamedReference namedReference;
	private bool isRegistered = false;

	[Header("If you have multiple objects at a time with the same reference then disable this, so only the active one is found")]
	public bool keepRegisteredWhenDisabled=true;

	void Awake() {
		if (namedReference != null) {
			OnRegister();
		}
	}
   
	// Handling nested managers
	void Update() {
		if (namedReference != null) OnRegister();
	}

	void OnDisable() {
		if (!keepRegisteredWhenDisabled) {
			Unregister();
        }
    }

	// called from manager
	public void OnRegister() {
		if (!isRegistered) {
			if (NamedReferenceManager.IsReady) {
				isRegistered = true;
				NamedReferenceManager.Register(this, true);
			}
        }
    }
	void OnDestroy() {
		Unregister();
    }


	void Unregister() {
		if (isRegistered) {
			isRegistered = false;
			NamedReferenceManager.Register(this, false);
		}
	}

    public void ChangeReference(NamedReference newRef) {
		// Must run before the assignment, because the manager removes the entry keyed by
		// instance.namedReference, which has to still be the old key.
		Unregister();
		namedReference = newRef;
		OnRegister();
	}

}
}
