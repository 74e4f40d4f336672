/*
 * On each enable, starts a loop that spawns OneObj every DelayT seconds. Each copy becomes a
 * sibling of this object, snaps to the parent's origin and is destroyed after DistrT seconds.
 */
using UnityEngine;
using System.Collections;

public class InstDestSun : MonoBehaviour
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
	OneObjNew.transform.parent = transform.parent;
	// This overrides the spawn position, so the copy ends up at the shared parent's local origin,
	// not at PointSpawn.
	OneObjNew.transform.localPosition = new Vector3(0,0,0);
	Destroy(OneObjNew,DistrT);
	Repeat();
    }
	
	void Repeat()
    {
		StartCoroutine(Inst());
    }
}
