/*
 * Each frame forces every non-null listed object to the IsActive state, so changing the flag takes
 * effect on the next Update.
 */
using UnityEngine;

namespace Assets.Scripts.Animations {
    public class RendModif_active_array : MonoBehaviour 
{
    public GameObject[] ObjectsToModify;
     public bool IsActive;

    public void Update()
    {
        foreach (GameObject obj in ObjectsToModify)
        {
            if (obj == null)
                continue;

            obj.SetActive(IsActive);
        }
    }
}
}
