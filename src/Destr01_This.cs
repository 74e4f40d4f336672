using UnityEngine;

public class Destr01_This : MonoBehaviour {
	
 public GameObject This;
    public float destroyTime = 5f;
// Use this for initialization
    void Start () {

      // Destroys the referenced object, which need not be this one, after destroyTime seconds.
      Destroy(This, destroyTime);
    }
}
