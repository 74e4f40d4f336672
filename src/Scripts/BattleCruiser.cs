/*
 * Static registry of live BattleCruiser components. Each one adds itself in Awake and removes
 * itself in OnDestroy, and Instances returns the list itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class BattleCruiser:MonoBehaviour
    {
        private static List<BattleCruiser> _instances = new List<BattleCruiser>();

        private void Awake()
        {
            _instances.Add(this);
        }

        private void OnDestroy()
        {
            _instances.Remove(this);
        }

        public static IEnumerable<BattleCruiser> Instances()
        {
            return _instances;
        }
    }
}
