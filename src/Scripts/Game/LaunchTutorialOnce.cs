using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Remembers that the first unfinished tutorial was launched in this session; a logout starts a
    /// new session, which may launch it again.
    /// </summary>
    public class LaunchTutorialOnce : SimpleSingleton<LaunchTutorialOnce>
    {
        public LaunchTutorialOnce()
        {
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnLogout);
        }

        public bool WasLaunched { get; set; }

        private void OnLogout(CustomObject unused)
        {
            WasLaunched = false;
        }
    }
}
