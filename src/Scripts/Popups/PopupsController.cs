using System;
using System.Collections.Generic;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Log;
using Assets.Scripts.UI.Core.Stacking;
using UnityEngine;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Opens Popup prefabs by name from the popups collection and keeps them in a stack. Each popup
    /// may get the shared backdrop, may hold the input while it is open (its own UI element on top
    /// of the UI stack), and may close on any press (PopupsInputListener).
    /// </summary>
    public class PopupsController : UnitySingleton<PopupsController>
    {
        private readonly List<ShownPopup> _popups = new List<ShownPopup>();

        /// <summary>
        /// onCreated gets the new popup before the frame ends. A name without a prefab, or a prefab
        /// without a Popup component, opens nothing and is logged.
        /// </summary>
        public void ShowPopup(string popupName, Action<Popup> onCreated, bool showBackground, bool blockInputBelow, bool closeOnAnyPress)
        {
            var prefab = SimpleSingleton<ResourceManager>.Instance.Load(PopupsConsts.POPUPS_COLLECTION_NAME, popupName);
            if (prefab == null)
            {
                ScLogger.E("Popup prefab not found: " + popupName, ScLogger.ModuleType.Unity);
                return;
            }

            var instance = (GameObject)Instantiate(prefab);
            var popup = instance.GetComponent<Popup>();
            if (popup == null)
            {
                ScLogger.E("Popup prefab has no Popup component: " + popupName, ScLogger.ModuleType.Unity);
                Destroy(instance);
                return;
            }

            var shown = new ShownPopup { Popup = popup, UiElement = new StackableUiElement() };

            if (showBackground)
            {
                shown.Background = SimpleSingleton<ResourceManager>.Instance.Instantiate(PopupsConsts.POPUPS_COLLECTION_NAME, PopupsConsts.UIBlockPrefabName);
            }

            // Without blocking, the popup's element is on top on its own and the scene below keeps
            // its input.
            if (blockInputBelow)
            {
                SimpleSingleton<UiElementsStack>.Instance.PushUiElement(shown.UiElement);
            }
            else
            {
                shown.UiElement.IsOnTop = true;
            }

            if (closeOnAnyPress)
            {
                shown.InputListener = new PopupsInputListener();
                SimpleSingleton<InputListenersStack>.Instance.AddInputListener(shown.InputListener, shown.UiElement);
            }

            _popups.Add(shown);

            if (onCreated != null)
            {
                onCreated(popup);
            }
        }

        /// <summary>
        /// Closes the newest popup, if any.
        /// </summary>
        public void RemovePopup()
        {
            RemoveDestroyedPopups();
            if (_popups.Count > 0)
            {
                RemovePopup(_popups[_popups.Count - 1].Popup);
            }
        }

        public void RemovePopup(Popup popup)
        {
            var index = _popups.FindIndex(p => p.Popup == popup);
            if (index >= 0)
            {
                Release(_popups[index]);
                _popups.RemoveAt(index);
            }

            if (popup != null)
            {
                Destroy(popup.gameObject);
            }
        }

        public bool IsAnyPopupsOnScene()
        {
            return GetPopupsCount() > 0;
        }

        public int GetPopupsCount()
        {
            RemoveDestroyedPopups();
            return _popups.Count;
        }

        private void Update()
        {
            RemoveDestroyedPopups();
        }

        /// <summary>
        /// Popups destroyed by other means, e.g. with their scene, give back the input and their
        /// backdrop here.
        /// </summary>
        private void RemoveDestroyedPopups()
        {
            for (var i = _popups.Count - 1; i >= 0; i--)
            {
                if (_popups[i].Popup == null)
                {
                    Release(_popups[i]);
                    _popups.RemoveAt(i);
                }
            }
        }

        private static void Release(ShownPopup shown)
        {
            if (shown.InputListener != null)
            {
                SimpleSingleton<InputListenersStack>.Instance.RemoveInputListener(shown.InputListener);
            }

            shown.UiElement.Dispose();

            if (shown.Background != null)
            {
                Destroy(shown.Background);
            }
        }

        private class ShownPopup
        {
            public Popup Popup { get; set; }

            public StackableUiElement UiElement { get; set; }

            public IInputListener InputListener { get; set; }

            public GameObject Background { get; set; }
        }
    }
}
