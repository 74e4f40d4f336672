using Assets.Scripts.Engine;

namespace Assets.Scripts.Launchie
{
    /// <summary>
    /// Settings of the launcher build: the client version sent to the server.
    /// </summary>
    public class LaunchieSettings : SimpleSingleton<LaunchieSettings>
    {
        public const string VERSION = "1.0.0";

        public string FullVersion
        {
            get { return VERSION; }
        }
    }
}
