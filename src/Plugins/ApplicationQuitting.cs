using Assets.Scripts.Engine;

namespace Assets.Plugins
{
    /// <summary>
    /// Tells whether the application is quitting, so that teardown code can skip work.
    /// </summary>
    public class ApplicationQuitting : UnitySingleton<ApplicationQuitting>
    {
        public static bool IsQuitting { get; private set; }

        protected override void LateAwake()
        {
            base.LateAwake();
            DontDestroyAfterLogout();
        }

        private void OnApplicationQuit()
        {
            IsQuitting = true;
        }
    }
}
