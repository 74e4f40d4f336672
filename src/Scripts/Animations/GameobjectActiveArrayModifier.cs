/*
 * Hides the listed objects for a limited time. Start deactivates them and schedules this
 * GameObject's destruction after destroyTime seconds, and OnDestroy turns them back on, so an
 * earlier destruction also restores them. Null entries are skipped.
 */
using UnityEngine;

namespace Assets.Scripts.Animations {
    public class GameobjectActiveArrayModifier : MonoBehaviour 
    {
	    public float destroyTime = 1.8f;
	    public GameObject[] ObjectsToModify;

	    public void Start()
	    {
		    Deactivate();
		
		    Destroy(gameObject, destroyTime);
	    }

	    void OnDestroy()
	    {
		    Activate();
	    }

	    public void Activate()
	    {
		    foreach( GameObject obj in ObjectsToModify ) 
		    {
			    if (obj == null)
				    continue;

			    obj.SetActive(true);
		    }
	    }

	    public void Deactivate()
	    {
		    foreach( GameObject obj in ObjectsToModify ) 
		    {
			    if (obj == null)
				    continue;

			    obj.SetActive(false);
		    }
	    }
    }
}
