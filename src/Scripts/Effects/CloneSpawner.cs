/*
 * When enabled, waits StartDelay seconds and then makes ClonesCount.ParamValue active copies of
 * ObjectToClone, DelayBetweenClones apart. It stops making clones when disabled.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;

namespace Assets.Scripts.Effects
{
    public class CloneSpawner: MonoBehaviour
    {
        public GameObject ObjectToClone;
        public float StartDelay;
        public NumericParamEntityInfo ClonesCount;
        public float DelayBetweenClones = 0.2f;

        public void OnEnable()
        {
            StartCoroutine("MakeClones");
        }

        public IEnumerator MakeClones()
        {
            yield return new WaitForSeconds(StartDelay);
            // The count is read again on each pass, so a change to the param during spawning
            // changes how many clones are made.
            for (int i = 0; i < ClonesCount.ParamValue; i++)
            {
                var clone = Instantiate(ObjectToClone.gameObject);
                // Each clone becomes a sibling of the template, and its local transform is kept
                // (worldPositionStays false).
                clone.transform.SetParent(ObjectToClone.transform.parent, false);
                clone.SetActive(true);
                yield return new WaitForSeconds(DelayBetweenClones);
            }
        }

        public void OnDisable()
        {
            StopCoroutine("MakeClones");
        }
    }
}
