/*
 * Tracks whether the server is in maintenance. StartMaintenance sets the flag and posts a
 * localized system notification, but only while the flag is unset. StopMaintenance clears the
 * flag, and a main-socket disconnect does the same through the subscription made in the
 * constructor.
 */
namespace Assets.Scripts.Engine
{
    using Assets.Dependencies;
    using Assets.Scripts.Events;
    using Assets.Scripts.Game;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Popups;
    using System;

    public class MaintenanceController : SimpleSingleton<MaintenanceController>
    {
        private bool _isMaintenance;

        public MaintenanceController()
        {
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.MainSocketDisconnect, OnDisconnect);
        }

        public bool IsMaintenance
        {
            get
            {
                return this._isMaintenance;
            }
        }

        public void StartMaintenance()
        {
            // Repeated calls during maintenance show nothing, so the notification appears once per
            // maintenance period.
            if (!_isMaintenance)
            {
                _isMaintenance = true;
                SimpleSingleton<InstantNotificationMessageCenter>.Instance.AddNotification(
                        SimpleSingleton<Strings>.Instance.GetString("maintenance_start_game_error"),
                        InstantNotificationMessageCenter.InstantNotificationType.System,
                        10
                    );
            }
        }

        private void OnDisconnect(CustomObject unused)
        {
            StopMaintenance();
        }

        public void StopMaintenance()
        {
            _isMaintenance = false;
        }

        public void ShowGameCannotBeStartedPopup()
        {
            // Shows the same localized text as an information popup. It does not check
            // IsMaintenance.
            SimpleSingleton<PopupController>.Instance.ShowInformationPopup(SimpleSingleton<Strings>.Instance.GetString("maintenance_start_game_error"));
        }
    }
}
