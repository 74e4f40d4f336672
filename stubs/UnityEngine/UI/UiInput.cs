// Stand-in for Unity's UnityEngine.UI input path: UiInput clicks and types on UI objects for the start program and tests.
using UnityEngine.EventSystems;

// Events are delivered the way Unity's event system delivers them to Buttons, Toggles, InputFields, EventTriggers and
// scripts' pointer handlers. UiInput itself is not a Unity type.
namespace UnityEngine.UI
{
    public static class UiInput
    {
        /// <summary>Clicks the object with the left button (or the given one): the pointer enters it, presses, releases and leaves; each event
        /// goes to the handlers on the object or its nearest parent that has some. Pressing something other than the
        /// selected object deselects it first. Returns whether a click handler took the click (for a Button, Toggle or
        /// other control: only when it is active and interactable).</summary>
        public static bool Click(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (go == null || !go.activeInHierarchy || !EventDispatch.ReceivesRaycasts(go))
            {
                return false;
            }
            GameObject clickHandler = EventDispatch.FindHandler<IPointerClickHandler>(go);
            Selectable control = clickHandler == null ? null : (Selectable)clickHandler.FindComponent(typeof(Selectable));
            bool taken = clickHandler != null && (control == null || (control.IsActive() && control.IsInteractable()));

            EventSystem system = EventSystem.current;
            PointerEventData data = new PointerEventData(system);
            data.button = button;
            data.position = Input.mousePosition;
            data.pressPosition = data.position;
            data.clickCount = 1;
            data.clickTime = Time.unscaledTime;
            data.pointerEnter = go;
            data.eligibleForClick = true;

            EventDispatch.Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
            if (system != null && system.currentSelectedGameObject != null
                && EventDispatch.FindHandler<ISelectHandler>(go) != system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(null, data);
            }
            data.rawPointerPress = go;
            data.pointerPress = EventDispatch.Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data)) ?? clickHandler;
            EventDispatch.Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            EventDispatch.Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            data.pointerPress = null;
            data.eligibleForClick = false;
            EventDispatch.Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            data.pointerEnter = null;
            return taken;
        }

        /// <summary>Types into the InputField on the object as a user would: the field is selected and focused, the text
        /// replaces what was there character by character (each through the content type, onValidateInput and the
        /// character limit, raising onValueChanged), and Enter ends the edit (onEndEdit). Empty text deletes what was
        /// there, as Backspace on the selected text does. A newline in the text stops typing there. Returns false when the
        /// object has no active, interactable InputField.</summary>
        public static bool Type(GameObject go, string text)
        {
            InputField field = go == null ? null : (InputField)go.FindComponent(typeof(InputField));
            if (field == null || !field.IsActive() || !field.IsInteractable())
            {
                return false;
            }
            if (EventSystem.current != null)
            {
                field.Select();
            }
            field.ActivateInputField();
            if (string.IsNullOrEmpty(text) && !field.readOnly)
            {
                field.text = "";
            }
            bool replace = true;
            foreach (char c in text ?? "")
            {
                if (c == '\n' || c == '\r')
                {
                    break;
                }
                if (field.Append(c, replace))
                {
                    replace = false;
                }
            }
            field.DeactivateInputField();
            return true;
        }
    }
}
