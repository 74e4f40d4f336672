using Assets.Scripts.UI.SceneContollers.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Scene references of the match board: both commanders' panels, the hands, the start hand,
	/// the turn timer and the overlays the game manager switches on and off.
	/// </summary>
	public class GameBoard : MonoBehaviour
	{
		public PlayerInfoPanel PlayerHeroPanel;
		public PlayerInfoPanel EnemyHeroPanel;

		public GameObject PlayerHand;
		public GameObject EnemyHand;
		public GameObject StartHand;
		public GameObject CardPreviewParent;

		public GameObject SelectHandButton;
		public GameObject ReplayGameObject;
		public GameObject SpectatorGameObject;

		public Surface SurfaceField;

		public Image Timer;
		public GameObject TimerGameObject;
		public Text TimerText;

		public GameObject Canvas;
		public GameObject Arrow;

		/// <summary>
		/// Hand fold animation used on small screens; none on the desktop board.
		/// </summary>
		public IHandState SmallScreenHandAnimator;
	}
}
