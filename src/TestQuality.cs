/*
 * Logs the vSync count and target frame rate as errors at start.
 */
using UnityEngine;

public class TestQuality : MonoBehaviour
{
	void Start()
	{
        Debug.LogError(QualitySettings.vSyncCount);
        Debug.LogError(Application.targetFrameRate);
    }

    void Update()
    {

    }
}
