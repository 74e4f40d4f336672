using System;

namespace Assets.Scripts.AssetManagement
{
    /// <summary>
    /// State bits of a resource pack. Only PACKED_TO_BUNDLE is stored in the config; the other two
    /// are run-time states.
    /// </summary>
    [Flags]
    public enum ResourceFlags
    {
        NONE = 0,
        PACKED_TO_BUNDLE = 1,
        READY_FOR_USE = 2,
        BUNDLE_REQUESTED = 4
    }
}
