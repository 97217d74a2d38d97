/*
 * Deactivates its GameObject on Awake when hideInGame is set, hiding editor-only markers at
 * runtime.
 */
using UnityEngine;

namespace brivatia
{
	public class EditorGizmo : MonoBehaviour
{
    public bool hideInGame = true;

    void Awake()
    {
        if (hideInGame)
        {
            this.gameObject.SetActive(false);
        }
    }
    }
}
