/*
 * Every frame, hides TargetObject while the Toggle on the same GameObject is on. It never
 * reactivates the target when the toggle turns off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class ToggleActivator : MonoBehaviour
    {
        public GameObject TargetObject;
        private Toggle _currentToggle;

        void Start()
        {
            _currentToggle = GetComponent<Toggle>();
        }

        void Update ()
        {
            if (TargetObject != null && _currentToggle != null && _currentToggle.isOn && TargetObject.activeSelf)
                TargetObject.SetActive(false);
        }
    }
}
