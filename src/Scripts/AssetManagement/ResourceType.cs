namespace Assets.Scripts.AssetManagement
{
    /// <summary>
    /// Kind of a resource, taken from its file extension.
    /// </summary>
    public enum ResourceType
    {
        UNDEFINED,
        SCENE,
        PREFAB,
        IMAGE,
        SOUND
    }
}
