/*
 * A Unity singleton that survives logout by calling DontDestroyAfterLogout in LateAwake. It holds
 * a popup, the current scene name and a list pairing scene cameras with their enabled state.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts {
    public class ScreenSizeCheckerComponent : UnitySingleton<ScreenSizeCheckerComponent> {
        bool _needToUpdate;
        bool _previousEnabledState;
        String _currentSceneName = String.Empty;
        GameObject _popup;
        List<SceneObjectInfo> _sceneGameObjectsList = new List<SceneObjectInfo>();

        protected override void LateAwake() {
            DontDestroyAfterLogout();
        }

        private class SceneObjectInfo {
            public SceneObjectInfo(Camera gameObject, bool enabled) {
                SceneGameObject = gameObject;
                Enabled = enabled;
            }

            public Camera SceneGameObject { get; private set; }
            public bool Enabled { get; private set; }
        }
    }
}
