/*
 * Spawns a copy of OneObj at PointSpawn's position once a second and destroys each copy one second
 * after it appears.
 */
using UnityEngine;
using System.Collections;

public class ColScript : MonoBehaviour {
	
	public Renderer rend;
	public float timer;
	
	public GameObject OneObj;
	public GameObject PointSpawn;

// Use this for initialization
	void Start () {
		StartCoroutine(RendOut());
	}
	
		
 IEnumerator RendOut()
    {	
		yield return new WaitForSeconds(1);
		
		GameObject ObjNew = Instantiate(OneObj, new Vector3(PointSpawn.transform.position.x, PointSpawn.transform.position.y, PointSpawn.transform.position.z), new Quaternion(0,0,0,0))as GameObject;
				
		Destroy(ObjNew,1.0f);
		// Starts a fresh coroutine for each cycle, so spawning goes on until this object is
		// deactivated or destroyed.
		Repeat();
    }
	
	void Repeat()
    {
		StartCoroutine(RendOut());
    }
			
}
