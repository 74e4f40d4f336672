/*
 * Game-wide events that EventsManager routes; handlers subscribe per value.
 */
namespace Assets.Scripts.Events
{
    public enum EventTypes
    {
        /// <summary>
        /// Besides its other handlers, this event destroys UnitySingleton instances that did not
        /// call DontDestroyAfterLogout.
        /// </summary>
        Logout,
        SceneOpened,
        UserstateUpdated,
        UserCollectionUpdated,
        MainSocketDisconnect,
        MainSocketMessageReceived,
        BundleLoaded,
        TopListUpdated,
        RoomListUpdated,
        OffersUpdated,
        CyphersListUpdated,
        BoosterOpeningStarted,
        BoosterClaimed
    }
}
