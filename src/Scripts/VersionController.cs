/*
 * Writes "Current version: " plus the launcher settings' full version into the TextMeshPro on the
 * same GameObject, every frame.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Launchie;
using TMPro;
using UnityEngine;

namespace Assets.Scripts
{
    public class VersionController : MonoBehaviour
    {
        private TextMeshPro _text;

        private void Awake()
        {
            // A TextMeshPro component is required on this GameObject; Update uses it without a
            // null check.
            _text = GetComponent<TextMeshPro>();
        }

        private void Update()
        {
            _text.text = "Current version: " + SimpleSingleton<LaunchieSettings>.Instance.FullVersion;
        }
    }
}
