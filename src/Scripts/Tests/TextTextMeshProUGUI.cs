/*
 * Fills the attached TextMeshProUGUI with a fixed long string and logs its preferredHeight as an
 * error, once in Awake and again every frame.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Tests
{
	public class TextTextMeshProUGUI : MonoBehaviour
	{
		private TextMeshProUGUI _tmPro;

		private void Awake()
		{
			_tmPro = GetComponent<TextMeshProUGUI>();
			_tmPro.text = "lwfjlkd fjk klfwfkjw fwjkl wfklw ww wlkwk wf fwfwf wflkjwf wefwfe wewel wefwe wf fwew fe";
			Debug.LogError(_tmPro.preferredHeight);
		}

		private void Update()
		{
			Debug.LogError(_tmPro.preferredHeight);
		}
	}
}
