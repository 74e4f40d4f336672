using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Base of the popups that PopupsController opens by prefab name. PopupsCamera is the camera
    /// of the popup prefab that draws its content.
    /// </summary>
    public abstract class Popup : MonoBehaviour
    {
        public Camera PopupsCamera;

        public void RemovePopup()
        {
            UnitySingleton<PopupsController>.Instance.RemovePopup(this);
        }
    }
}
