using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.Game
{
	/// <summary>
	/// Widens a commander's highlight glow on small screens, where the portrait is drawn larger.
	/// </summary>
	public class SetGlowSize : MonoBehaviour
	{
		public float SmallScreenScale = 1.15f;

		private void Start()
		{
			var scale = Versions.IsSmallScreen ? SmallScreenScale : 1f;
			transform.localScale = new Vector3(scale, scale, 1f);
		}
	}
}
