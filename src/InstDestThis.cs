/*
 * Spawns a copy of OneObj at PointSpawn every DelayT seconds, makes it a sibling of this object
 * and destroys it after DistrT seconds. The loop repeats while the object stays active.
 */
using UnityEngine;
using System.Collections;

public class InstDestThis : MonoBehaviour
{
		
	public GameObject OneObj;
	public GameObject PointSpawn;
	public float DelayT = 1f;
	public float DistrT = 1f;

	void OnEnable ()
	{
		StartCoroutine(Inst());
	}

	IEnumerator Inst()
	{	
	yield return new WaitForSeconds (DelayT);
	GameObject OneObjNew = Instantiate(OneObj, new Vector3(PointSpawn.transform.position.x, PointSpawn.transform.position.y, PointSpawn.transform.position.z), new Quaternion(0,0,0,0))as GameObject;
	// Assigning parent keeps the world position, so the copy stays where it was spawned.
	OneObjNew.transform.parent = transform.parent;
	Destroy(OneObjNew,DistrT);
	Repeat();
    }
	
	void Repeat()
    {
		StartCoroutine(Inst());
    }
}
