/*
 * Every frame, in the editor as well, shifts the text right and the icon left of centre; for
 * example, an icon width of 20 and a text preferred width of 60 put the text at x 11 and the icon
 * at x -32.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TextWithIcon : MonoBehaviour
{
	public Image Icon;

	public Text Text;

	public void Update()
	{
		Text.transform.localPosition = new Vector3(1f + Icon.rectTransform.rect.width / 2f, 0f, 0f);
		Icon.transform.localPosition = new Vector3(-2f - Text.preferredWidth / 2f, 0f, 0f);
	}
}
