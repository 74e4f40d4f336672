/*
 * On the first selection only, moves the input field's caret child, named after this object plus "
 * Input Caret", to local height Upp.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts
{
	public class CaretStick : MonoBehaviour, ISelectHandler
	{
		private bool _alreadyFixed;

		public float Upp;

		public void OnSelect(BaseEventData eventData)
		{
			if (_alreadyFixed)
			{
				return;
			}
			_alreadyFixed = true;
			string name = gameObject.name + " Input Caret";
			RectTransform rectTransform = (RectTransform)transform.Find(name);
			rectTransform.localPosition = new Vector3(1f, Upp, 1f);
		}
	}
}
