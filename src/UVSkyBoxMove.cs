using UnityEngine;

public class UVSkyBoxMove : MonoBehaviour {

    /// <summary>
    /// Groups speedSkyBox under a SkyBox heading in the Inspector.
    /// </summary>
    [Header("SkyBox")]
    public float speedSkyBox;
	
	// Update is called once per frame
	void Update () {     
	}
}
