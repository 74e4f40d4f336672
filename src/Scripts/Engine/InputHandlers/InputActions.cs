/*
 * Polls Unity input on each MonoBehaviourMessagesManager tick and turns it into three events. Key
 * events cover a fixed key set, mouse events cover the left and right buttons, and wheel events
 * cover scrolling. The static InputBlocked flag silences all of them. Key polling is skipped while
 * a UI InputField holds the selection, but mouse and wheel events still fire then.
 */
namespace Assets.Scripts.Engine.InputHandlers
{
    using Assets.Scripts.Engine.MonoBehaviourSimulation;

    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class InputActions : IUpdatable
    {
        #region Delegates

        public delegate void KeyAction(ActionTypes actionType, KeyCode keyCode);

        public delegate void MouseAction(ActionTypes actionType, MouseButtonTypes mouseButtonType, Vector2 mousePosition);

        public delegate void ScrollWheelAction(float axis);

        #endregion

        #region Events

        public event KeyAction KeyEvent;

        public event MouseAction MouseEvent;

        public event ScrollWheelAction ScrollWheelEvent;

        #endregion

        #region Variables

        /// <summary>
        /// Static, so setting it blocks every InputActions instance at once.
        /// </summary>
        public static bool InputBlocked;

        private KeyCode[] _listenedTo;

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to ticks right away. Nothing in this class unsubscribes it.
        /// </summary>
        public InputActions(KeyCode[] listenedTo)
        {
            _listenedTo = listenedTo;

            MonoBehaviourMessagesManager.Instance.Subscribe(this);
        }

        #endregion

        #region IUpdatable

        public void UpdateT(float deltaTime)
        {
            if (InputBlocked)
            {
                return;
            }

            //      HACK Don't handle keys if InputField is selected.
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.GetComponent<InputField>() != null)
            {
            }
            else
            {
                // On the frame a key goes down, Down and then Hold both fire. Hold repeats every
                // frame while the key is held, and Up fires alone on release.
                foreach (var key in _listenedTo)
                {
                    var keyCode = key;

                    if (Input.GetKeyDown(keyCode))
                    {
                        OnKeyEvent(ActionTypes.Down, keyCode);
                    }

                    if (Input.GetKey(keyCode))
                    {
                        OnKeyEvent(ActionTypes.Hold, keyCode);
                    }

                    if (Input.GetKeyUp(keyCode))
                    {
                        OnKeyEvent(ActionTypes.Up, keyCode);
                    }
                }
            }

            // Each frame raises Down, Up and Hold per button, in that order, then Over
            // unconditionally. With nothing pressed, listeners still get two Over calls per frame.
            foreach (var buttonType in new[] { MouseButtonTypes.Left, MouseButtonTypes.Right })
            {
                var type = buttonType;
                // Left maps to Unity button index 0 and Right to 1.
                var i = type == MouseButtonTypes.Left ? 0 : 1;
                if (Input.GetMouseButtonDown(i))
                {
                    OnMouseEvent(ActionTypes.Down, type, Input.mousePosition);
                }

                if (Input.GetMouseButtonUp(i))
                {
                    OnMouseEvent(ActionTypes.Up, type, Input.mousePosition);
                }

                if (Input.GetMouseButton(i))
                {
                    OnMouseEvent(ActionTypes.Hold, type, Input.mousePosition);
                }

                OnMouseEvent(ActionTypes.Over, type, Input.mousePosition);
            }

            var axis = Input.GetAxis("Mouse ScrollWheel");
            // Only zero is filtered out, so the sign of the value tells listeners the scroll
            // direction.
            if (axis > 0 || axis < 0)
            {
                OnScrollWheelEvent(axis);
            }
        }

        #endregion

        #region Event invokers

        protected virtual void OnKeyEvent(ActionTypes actiontype, KeyCode keycode)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a null invocation.
            var keyAction = KeyEvent;
            if (keyAction != null)
            {
                keyAction(actiontype, keycode);
            }
        }

        protected virtual void OnMouseEvent(ActionTypes actiontype, MouseButtonTypes mousebuttontype, Vector2 mouseposition)
        {
            var mouseAction = MouseEvent;
            if (mouseAction != null)
            {
                mouseAction(actiontype, mousebuttontype, mouseposition);
            }
        }

        protected virtual void OnScrollWheelEvent(float axis)
        {
            var wheelAction = ScrollWheelEvent;
            if (wheelAction != null)
            {
                wheelAction(axis);
            }
        }

        #endregion
    }
}
