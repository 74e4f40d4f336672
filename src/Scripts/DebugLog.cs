/*
 * Test component. Three seconds after Start, it starts a 2-second HOTween tween of the transform's
 * position toward (40,40,40) with the relative flag set. It repeats this every 2 seconds for ever.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

namespace Assets.Scripts
{
    public class DebugLog : MonoBehaviour
    {
        public AnimationCurve AnimationCurve;

        private void Start()
        {
            StartCoroutine(Test());
        }

        private IEnumerator Test()
        {
            yield return new WaitForSeconds(3f);

            while (true)
            {
                HOTween.To(transform, 2f, "position", new Vector3(40,40,40), true);
              
               yield return new WaitForSeconds(2f);
            }
        }

        private void Update()
        {
          
            // Logs the curve sampled at unscaled real time, every frame.
            Debug.Log(AnimationCurve.Evaluate(Time.realtimeSinceStartup));
        }
    }
}
