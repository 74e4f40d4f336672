using UnityEngine;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Костылек - чтобы модификация скроллбаров с одной стороны не влияла на их направление с другой стороны
	/// </summary>
	public class ScrollBarHack : MonoBehaviour
	{
		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start ()
		{
            
		}
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update ()
		{
		    // Vertical offsets are forced to zero every frame so changes from one side cannot
		    // shift the bar vertically; horizontal offsets are kept.
		    GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, 0);
			GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, 0);
		}
	}
}
