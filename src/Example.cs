/*
 * Sets the alpha of color back to fully opaque every frame and leaves its RGB untouched.
 */
using UnityEngine;

public class Example : MonoBehaviour {
	
	public Color color = Color.blue;
	
	void Update(){
		color.a = 1;
	}
}
