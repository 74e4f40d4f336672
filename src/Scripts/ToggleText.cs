/*
 * Shows the attached Text only while ButtonToggle.isOn matches this component's isOn, checked
 * every frame; without a Text component it changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
	public class ToggleText : MonoBehaviour
	{
		public Toggle ButtonToggle;

		public bool isOn;

		private Text _text;

		private void Start()
		{
			_text = GetComponent<Text>();
		}

		private void Update()
		{
			if (isOn == ButtonToggle.isOn && _text != null)
			{
				_text.enabled = true;
			}
			else if (_text != null)
			{
				_text.enabled = false;
			}
		}
	}
}
