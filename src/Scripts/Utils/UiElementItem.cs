/*
 * A MonoBehaviour that pushes its stackable element onto the shared UI stack when it is enabled.
 * When it is disabled, it pops the element at the end of the frame, through a coroutine hosted on
 * a helper singleton so that the pop still runs after this GameObject has been deactivated.
 */
using System.Collections;
using Assets.Scripts.Engine;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI.Core.Stacking;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class UiElementItem : MonoBehaviour
    {
        private StackableUiElement _stackableUiElement;

        /// <summary>
        /// Created lazily and then kept, so the push and the later pop refer to the same instance.
        /// </summary>
        public StackableUiElement StackableUiElement
        {
            get
            {
                if (_stackableUiElement == null)
                {
                    _stackableUiElement = new StackableUiElement();
                }
                return _stackableUiElement;
            }
        }

        private void OnEnable()
        {
            SimpleSingleton<UiElementsStack>.Instance.PushUiElement(StackableUiElement);
        }

        private void OnDisable()
        {
            UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(DisableCoroutine());
        }

        private IEnumerator DisableCoroutine()
        {
            // The pop waits until the end of the frame instead of happening during OnDisable.
            yield return new WaitForEndOfFrame();

            SimpleSingleton<UiElementsStack>.Instance.PopUiElement(StackableUiElement);
        }
    }
}
