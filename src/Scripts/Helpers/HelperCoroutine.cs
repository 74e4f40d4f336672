using Assets.Scripts.Engine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Runs coroutines for plain objects that have no MonoBehaviour of their own; it lives for the whole
    /// run, so their coroutines are not cut by scene loads or logouts.
    /// </summary>
    public class HelperCoroutine : UnitySingleton<HelperCoroutine>
    {
        protected override void LateAwake()
        {
            base.LateAwake();
            DontDestroyAfterLogout();
        }
    }
}
