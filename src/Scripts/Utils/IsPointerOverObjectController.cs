/*
 * Tracks whether the pointer is over this UI object through the event system's enter and exit
 * callbacks; IsPointerOverObject stays true from an enter until the next exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Utils
{
    public class IsPointerOverObjectController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private bool _isPointerOverObject;
        public bool IsPointerOverObject
        {
            get { return _isPointerOverObject; }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _isPointerOverObject = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _isPointerOverObject = false;
        }
    }
}
