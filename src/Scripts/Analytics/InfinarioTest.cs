/*
 * Initializes the Infinario SDK in Start with a literal project token and the launcher's full
 * version, identifies a fixed test user and tracks a single test event; Update does nothing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Launchie;
using Infinario;
using UnityEngine;

namespace Assets.Scripts.Analytics
{
	public class InfinarioTest : MonoBehaviour
	{
		private void Start()
		{
            Infinario.Infinario infinarion = Infinario.Infinario.GetInstance();
            infinarion.Initialize("YOUR_INFINARIO_PROJECT_TOKEN", SimpleSingleton<LaunchieSettings>.Instance.FullVersion);
            infinarion.Identify("test_user_0");
            infinarion.Track ("test_event_0");
        }


        private void Update()
		{
		}
	}
}
