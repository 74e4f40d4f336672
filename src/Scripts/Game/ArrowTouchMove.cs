using UnityEngine;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Arrow strip on the end-turn slider: its texture scrolls with the slider, so the arrows
	/// follow the finger while the turn is being ended.
	/// </summary>
	public class ArrowTouchMove : MonoBehaviour
	{
		private Renderer _renderer;

		/// <summary>
		/// Vertical texture offset; 0 at rest, down to -0.5 at the top of the slider.
		/// </summary>
		public float ArrowLife { get; set; }

		private void Awake()
		{
			_renderer = GetComponent<Renderer>();
		}

		private void LateUpdate()
		{
			if (_renderer != null && _renderer.material != null)
			{
				_renderer.material.mainTextureOffset = new Vector2(0f, ArrowLife);
			}
		}
	}
}
