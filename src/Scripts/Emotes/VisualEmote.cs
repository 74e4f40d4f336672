using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Emotes
{
	/// <summary>
	/// Speech bubble of a commander: shows an emote's full text and hides itself when its time is
	/// up.
	/// </summary>
	public class VisualEmote : MonoBehaviour
	{
		public Text Text;

		private float _hideTime;

		/// <summary>
		/// Reading time grows with the text: 2 s plus 1 s per 20 characters.
		/// </summary>
		public void Show(Emote emote)
		{
			var message = emote.FullMessage ?? string.Empty;
			if (Text != null)
			{
				Text.text = message;
			}
			_hideTime = Time.time + 2f + message.Length / 20f;
			gameObject.SetActive(true);
		}

		private void Update()
		{
			if (Time.time >= _hideTime)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
