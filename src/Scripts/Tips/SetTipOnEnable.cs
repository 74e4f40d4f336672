/*
 * Each time the object is enabled, one random tip is picked and the same string is written to
 * every text in Texts.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Tips
{
	public class SetTipOnEnable : MonoBehaviour
	{
		public TextMeshProUGUI[] Texts;

		public void OnEnable()
		{
			string randomTip = TipsStorage.Instance.RandomTip;
			TextMeshProUGUI[] texts = Texts;
			foreach (TextMeshProUGUI textMeshProUGUI in texts)
			{
				textMeshProUGUI.text = randomTip;
			}
		}
	}
}
