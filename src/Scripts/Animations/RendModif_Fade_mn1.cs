/*
 * Each frame writes ColorToModify into "_Color" on the renderer of the object holding
 * MinionPictureOp, if that reference is set.
 */
using UnityEngine;

namespace Assets.Scripts.Animations {
    public class RendModif_Fade_mn1 : MonoBehaviour
{
    public Color ColorToModify;
    public RendererModifier MinionPictureOp;

    public void Update()
    {
        if (MinionPictureOp != null)
        {
            MinionPictureOp.GetComponent<Renderer>().material.SetColor("_Color", ColorToModify);
        }
    }

}
}
