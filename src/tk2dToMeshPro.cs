/*
 * Copies the text of a tk2dTextMesh found in the children onto the TextMeshPro on this object
 * every frame. It shows empty text when no tk2dTextMesh is found or when that mesh's own
 * GameObject is inactive.
 */
using UnityEngine;
using TMPro;

public class tk2dToMeshPro : MonoBehaviour {

	tk2dTextMesh _tk2d;
	TextMeshPro _tmPro;

	void Awake()
	{
		_tk2d = GetComponentInChildren<tk2dTextMesh>();
		_tmPro = GetComponent<TextMeshPro>();
	}

	void Start () 
	{
		
	}
	
	void Update ()
	{
		// Retries the lookup every frame until a child text mesh appears.
		if(_tk2d == null)
			_tk2d = GetComponentInChildren<tk2dTextMesh>();

		if(_tk2d == null || !_tk2d.gameObject.activeSelf)
			_tmPro.text = string.Empty;
		else _tmPro.text = _tk2d.text;
    }

}
