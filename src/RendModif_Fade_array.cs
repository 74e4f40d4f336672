/*
 * Each frame writes ColorToModify into the "_Color" property of every listed object's renderer
 * material, skipping null entries, so the tint follows any change to the field.
 */
using UnityEngine;
using Assets.Scripts.Controllers.Battle;

public class RendModif_Fade_array : MonoBehaviour 
{
    public Color ColorToModify;
    public GameObject[] ObjectsToModify;

    public void Update()
    {
        foreach (GameObject obj in ObjectsToModify)
        {
            if (obj == null)
                continue;

            obj.GetComponent<Renderer>().material.SetColor("_Color", ColorToModify);
        }
    }

}
