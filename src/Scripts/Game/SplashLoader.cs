/*
 * Sets up the splash scene and starts loading the next one through the SceneLoader singleton.
 * Awake shows the splash or the planet foreground depending on whether a SceneLoader existed yet.
 * It then gives SceneLoader a progress setter and an action that refreshes the tutorial menu.
 * Start removes leftover singleton objects when no SceneLoader exists, then calls LoadNextScene.
 */
using Assets.Plugins;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.UI.SceneContollers.Splash;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Splash scene loader.
	/// </summary>
	public class SplashLoader : MonoBehaviour
	{
		public GameObject SplashForeground;
		public GameObject PlanetForeground;
		public GameObject TutorialMenuRootGameObject;
		public Image ProgressBar;

		#region Unity actions

		private void Awake()
		{
			// This check runs before Instance is read below, so it reflects whether a SceneLoader
			// existed before this scene woke.
			if (!UnitySingleton<SceneLoader>.HasInstance())
			{
				PlanetForeground.gameObject.SetActive(false);
				SplashForeground.gameObject.SetActive(true);
			}
			else
			{
				SplashForeground.gameObject.SetActive(false);
				PlanetForeground.gameObject.SetActive(true);
			}

			// EmptyProgressSetter is the fallback when no ProgressBar is assigned, so SceneLoader
			// always gets a setter.
			UnitySingleton<SceneLoader>.Instance.ProgressSetter = ProgressBar != null
				? (IProgressSetter)new ImageProgressSetter(ProgressBar)
				: new EmptyProgressSetter();

			// Only stores the tutorial refresh; SceneLoader decides when it runs.
			UnitySingleton<SceneLoader>.Instance.PublicAction = () =>
			{
				TutorialMenuRoot.UpdateAndCreateTutorialIfNeeded();
			};

		}

		private void Start()
		{
			if (!UnitySingleton<SceneLoader>.HasInstance())
			{
				// DestroyImmediate removes each object right away instead of at the end of the
				// frame, so they are gone before LoadNextScene.
				if (UnitySingleton<MainMenuManager>.HasInstance())
				{
					DestroyImmediate(UnitySingleton<MainMenuManager>.Instance.gameObject);
				}
				if (UnitySingleton<ClientServerAnalytics>.HasInstance())
				{
					DestroyImmediate(UnitySingleton<ClientServerAnalytics>.Instance.gameObject);
				}
				if (UnitySingleton<ApplicationQuitting>.HasInstance())
				{
					DestroyImmediate(UnitySingleton<ApplicationQuitting>.Instance.gameObject);
				}
			}

			UnitySingleton<SceneLoader>.Instance.LoadNextScene();
		}

		#endregion
	}
}
