/*
 * Shows an ability's body and type objects after a delay, each time this component is enabled.
 * OnEnable starts a coroutine that waits until InitWithParam supplies the two objects, waits Delay
 * seconds and then activates them. OnDisable stops that coroutine by name.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Effects
{
    public class AbilityTrigger:BaseEntityInfo
    {
        public const string TAG = "ability_trigger";

        private AbilityTriggerParams _param;

        /// <summary>
        /// Seconds to wait after the parameters are known before activating the objects.
        /// </summary>
        public float Delay = 0.7f;

        public class AbilityTriggerParams
        {
            public GameObject AbilityBody { get; set; }
            public GameObject AbilityType { get; set; }
        }

        private bool _inCoroutine;

        public override void InitWithParam(EffectParamContainer param)
        {
            // The `as` cast yields null if the container holds another type, and the coroutine
            // then keeps waiting.
            _param = (param.AsObject as AbilityTriggerParams);
        }

        public override string Tag
        {
            get { return TAG; }
        }

        public IEnumerator EnableCoroutine()
        {
            _inCoroutine = true;
            // Polls once per frame, so the component may be enabled before InitWithParam runs.
            while (_param == null)
            {
                yield return null;
            }

            yield return new WaitForSeconds(Delay);
            _param.AbilityBody.SetActive(true);
            _param.AbilityType.SetActive(true);
        }

        public void OnEnable()
        {
            // Started by name so that StopCoroutine in OnDisable can find it.
            StartCoroutine("EnableCoroutine");
        }


        public void OnDisable()
        {
            _inCoroutine = false;
            StopCoroutine("EnableCoroutine");
        }
    }
}
