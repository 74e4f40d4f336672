/*
 * Grows a wave object in X and Z while blending its material from material1 to material2 over
 * LifeTime seconds, then destroys it.
 */
using UnityEngine;

public class WaveScript : MonoBehaviour {

	public float Speed;
	public float delay;
	public float LifeTime;
	public Material material1;
	public Material material2;

	float _lifeTime;
	float timeLerp;

	float rot1=345.0f;
	float rot2=0.06f;
	float rot3=6.0f;

	// Use this for initialization
	void Start () {
		transform.eulerAngles = new Vector3(rot1,rot2,rot3);
	}
	
	// Update is called once per frame
	void Update () {
		
		// The blend uses the fraction computed on the previous frame, so it lags one frame and
		// starts at 0.
		GetComponent<Renderer>().material.Lerp(material1,material2,timeLerp);
		
		timeLerp = _lifeTime/LifeTime;
		transform.localScale+=(Time.deltaTime-delay)*Speed*new Vector3(1,0,1);
		_lifeTime += Time.deltaTime;
		if (_lifeTime>LifeTime)
		{
			Destroy(gameObject);
		}
	}
}
