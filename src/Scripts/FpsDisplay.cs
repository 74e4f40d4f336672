/*
 * Keeps a smoothed frame time that survives logout and, when FPS_ENABLED is set, draws the
 * resulting frames per second as a GUI label.
 */
using Assets.Scripts.Engine;
using UnityEngine;



namespace Assets.Scripts
{
    public class FpsDisplay : UnitySingleton<FpsDisplay>
    {
        public bool FPS_ENABLED = false;

        private float _deltaTime;

        protected override void LateAwake()
        {
            base.LateAwake();
            DontDestroyAfterLogout();
        }

        private void Update()
        {
            // Moving average that moves 10% toward the latest delta each frame, so 0.02 followed
            // by a 0.03 frame gives 0.021.
            _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
        }

        private void OnGUI()
        {
            float msec = _deltaTime * 1000.0f;
            float fps = 1.0f / _deltaTime;
            if (FPS_ENABLED)
            {
                GUILayout.Label("FPS: " + fps);
            }
        }
    }
}
