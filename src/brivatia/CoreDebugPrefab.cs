/*
 * Holds the two scene references CoreDebug uses: the transform dialogs are parented under and the
 * dialog prefab it instantiates.
 */
using UnityEngine;

namespace brivatia
{
    public class CoreDebugPrefab : MonoBehaviour
    {
        [Header("Canvas we post errors too")]
        public Transform dialogParent;

        [Header("Dialog prefab for error messages")]
        public CoreDebugMessageDialog debugMessageDialog;
    }

}
