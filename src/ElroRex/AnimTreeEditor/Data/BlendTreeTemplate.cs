/*
 * Empty ScriptableObject asset type with no fields or behaviour of its own.
 */
using UnityEngine;

namespace ElroRex.AnimTreeEditor.Data
{
public class BlendTreeTemplate : ScriptableObject {

}
}
