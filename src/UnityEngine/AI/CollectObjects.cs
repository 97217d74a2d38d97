namespace UnityEngine.AI
{
    /// Determines what objects in the context hierarchy are included as navigation build sources.
    /// Choosing a Volume will include all objects within the navigation bake content volume as specified in the debug coverage view.
    public enum CollectObjects
    {
        All,
        Volume,
        Children
    }
}
