/*
 * Empty Start and Update callbacks, so the component does nothing.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
	void Start () {
		
	}
	
	
	void Update () {
		
	}
}
