namespace Assets.Scripts.AssetManagement
{
    /// <summary>
    /// How a collection builds resource IDs from file paths; stored in the config as its number.
    /// </summary>
    public enum ResourceIDBuildMode
    {
        BY_RELPATH = 0,
        BY_SUBDIR_WITH_FILENAME = 1
    }
}
