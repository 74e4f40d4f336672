using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.Game
{
	/// <summary>
	/// Scales a stat label for the current screen: small screens show stats larger.
	/// </summary>
	public class SetStatSize : MonoBehaviour
	{
		public float SmallScreenScale = 1.3f;

		private void Start()
		{
			UpdateScale();
		}

		public void UpdateScale()
		{
			var scale = Versions.IsSmallScreen ? SmallScreenScale : 1f;
			transform.localScale = new Vector3(scale, scale, 1f);
		}
	}
}
