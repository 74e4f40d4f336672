/*
 * Writes TimeScale into the global Time.timeScale on every frame.
 */
using UnityEngine;

public class TimeScalerChanger : MonoBehaviour {

	public float TimeScale = 1.0f;

	void Update () {
		Time.timeScale = TimeScale;
	}
}
