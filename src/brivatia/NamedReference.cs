/*
 * Asset used as a lookup key: the manager maps it to the scene instance registered for it. These
 * helpers return that instance's GameObject or component, or null/default when none is registered,
 * and ignoreError true suppresses only the not-found error.
 */
using UnityEngine;

namespace brivatia {
[CreateAssetMenu(menuName = "_Somerville/NamedReference")]
public class NamedReference : ScriptableObject
{
	public T GetComponentOnInstance<T>(bool ignoreError = false) {
		NamedReferenceInstance instance = NamedReferenceManager.Find(this, !ignoreError);
		if (instance == null) return default(T);
		return instance.GetComponent<T>();
    }

	public GameObject GetInstanceObject(bool ignoreError = false) {
		NamedReferenceInstance instance = NamedReferenceManager.Find(this, !ignoreError);
		if (instance == null) return null;
		return instance.gameObject;
	}

	public Component m_OptionalComponent;
}
}
