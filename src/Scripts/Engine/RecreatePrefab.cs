/*
 * While enabled, waits Delay seconds, then creates a fresh copy of GameObjectToCreate every
 * Lifetime seconds. It destroys the previous copy first, so one copy exists at a time.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class RecreatePrefab : MonoBehaviour
    {
        private GameObject _currentGO;

        public GameObject GameObjectToCreate;
        public float Delay;
        public float Lifetime;

        public void OnEnable()
        {
            // Each enable starts a new coroutine; deactivating the GameObject stops it.
            StartCoroutine(CreateCoroutine());
        }

        public IEnumerator CreateCoroutine()
        {
            yield return new WaitForSeconds(Delay);
            while (true)
            {
                if (_currentGO != null)
                {
                    DestroyImmediate(_currentGO);
                }
                _currentGO = Instantiate(GameObjectToCreate);

                yield return new WaitForSeconds(Lifetime);
            }
        }
    }
}
