/*
 * Component with empty OnEnable and OnDisable handlers and no behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.Debugging
{
    public class ScriptWithMonoBehaviourCallbacks : MonoBehaviour
    {
        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }
    }
}
