/*
 * Shows a popup with the given text, built from the "BottomInfoPopup" prefab in Resources. Each
 * popup destroys itself five seconds after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
	public class BottomInfoPopup : MonoBehaviour
	{
		[SerializeField]
		private Text _infoText;

		private void Awake()
		{
			Object.Destroy(gameObject, 5f);
		}

		public void SetText(string text)
		{
			_infoText.text = text;
		}

		public static void ShowInfoPopup(string message)
		{
			GameObject obj = Object.Instantiate(Resources.Load("BottomInfoPopup")) as GameObject;
			BottomInfoPopup component = obj.GetComponent<BottomInfoPopup>();
			component.SetText(message);
		}
	}
}
