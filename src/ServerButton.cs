/*
 * Runs in edit mode as well as play mode, writing VisibleName into the first child tk2d text mesh
 * every frame. Click copies Name into the linked text input.
 */
using Assets.Scripts.Engine;
using UnityEngine;

[ExecuteInEditMode]
public class ServerButton : MonoBehaviour
{
    public tk2dUITextInput LinkedText;
	public string Name;
	public string VisibleName;
    private tk2dTextMesh _text;

	public void Update()
	{
		if (_text == null)
		{
            // The lookup is retried on each frame until a child text mesh is found.
            _text = GetComponentInChildren<tk2dTextMesh>();
		    if (_text == null)
		    {
		        return;
		    }
		}

		_text.text = VisibleName;
		_text.Commit();
	}

	public void Click()
	{
		LinkedText.Text = Name;
	}
}
