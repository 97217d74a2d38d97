/*
 * ScriptableObject that stores two integer file ids, one for a state and one for a layer. Both are
 * serialized but hidden from the Inspector, and are read and written through plain properties.
 */
using UnityEngine;

namespace ElroRex.AnimTreeEditor.Data
{
public class DisconnectedBlendTree : ScriptableObject {
    [HideInInspector][SerializeField] private int m_StateFileId;
    [HideInInspector][SerializeField] private int m_LayerFileId;

    public int StateFileId
    {
        get { return m_StateFileId; }
        set { m_StateFileId = value; }
    }

    public int LayerFileId
    {
        get { return m_LayerFileId; }
        set { m_LayerFileId = value; }
    }
}
}
