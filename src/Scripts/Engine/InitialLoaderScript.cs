namespace Assets.Scripts.Engine
{
    using UnityEngine;

    /// <summary>
    /// Lifecycle hooks with no behaviour.
    /// </summary>
    public class InitialLoaderScript : MonoBehaviour
    {
        private void Awake()
        {
        }

        private void Start()
        {
        }
    }
}
