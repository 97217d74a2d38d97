/*
 * Runs in edit and play mode, stays out of the Add Component menu, and holds serialized lock
 * flags.
 */
using UnityEngine;

namespace brivatia
{
    [ExecuteAlways]
    [AddComponentMenu("")]
    public class EnvironmentAssetInstance : MonoBehaviour
    {
        Transform[] acceptedChildren = new Transform[0];

        //----Serialized---------------------
        [SerializeField] bool canBeLocked = true;
        [SerializeField] bool isLocked = true;  

    }
}
