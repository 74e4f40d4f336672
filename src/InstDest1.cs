/*
 * Repeatedly spawns copies of Source at PointDest and destroys each copy after four seconds.
 * Between spawns it waits as many seconds as the two objects are apart in world units.
 */
using UnityEngine;
using System.Collections;

public class InstDest1 : MonoBehaviour
{
	public GameObject Source;
	public float Delay;
	public GameObject PointDest;
	public float Distance;
	
	
	// Use this for initialization
	void Start ()
	{
	Repeat();
	}
	
	IEnumerator Inst()
    {	
		// The distance is recomputed every cycle, so moving either object changes the next wait: 3
		// units apart means 3 s.
		Distance = Vector3.Distance(Source.transform.position, PointDest.transform.position); 
		yield return new WaitForSeconds (Distance);
		 
		Vector3 pnt = PointDest.transform.position;

	

			GameObject ob = Instantiate(Source, pnt, new Quaternion(0,180,0,1))as GameObject;	
			Destroy(ob, 4.0f);
			Repeat();
    }

	void Repeat()
    {
		{
		StartCoroutine(Inst());
		}
    }
}
