using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class CameraShake3 : MonoBehaviour
    {
        // Transform of the camera to shake. Grabs the gameObject's transform
        // if null.
        public Transform camTransform;
        // How long the object should shake for.
        public float shake;

        // Amplitude of the shake. A larger value shakes the camera harder.
        public float shakeAmount = 0.7f;
        /// <summary>
        /// Shake time is reduced by deltaTime times this factor each frame; 1 means one second of
        /// shake per second.
        /// </summary>
        public float decreaseFactor = 1.0f;
        private Vector3 originalPos;

        void Awake()
        {
            if (camTransform == null)
            {
                camTransform = GetComponent(typeof (Transform)) as Transform;
            }
        }

        void OnEnable()
        {
            // The rest position is captured on each enable and restored once shake reaches zero.
            originalPos = camTransform.localPosition;
        }

        // Update is called once per frame
        void Update()
        {
            if (shake > 0)
            {
                // Offsets are applied to originalPos, not accumulated, so the camera never drifts.
                camTransform.localPosition = originalPos + Random.insideUnitSphere*shakeAmount;

                shake -= Time.deltaTime*decreaseFactor;
            }
            else
            {
                // Clamps negative leftovers and pins the camera to its rest position every frame
                // while idle.
                shake = 0f;
                camTransform.localPosition = originalPos;
            }
        }
    }
}
