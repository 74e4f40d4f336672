/*
 * Each frame, while Tempo and both its MinionPicture and Minion are set, tints the two renderers'
 * "_Color" with ColorToModify1 and ColorToModify2. OnDisable sets both back to opaque white.
 */
using UnityEngine;
using Assets.Scripts.Controllers.Battle;

namespace Assets.Scripts.Animations {
    public class RendModif_Fade_Dpl : MonoBehaviour
{
    public ho_Mi_Anim_dpl_NH Tempo;
     public Color ColorToModify1;
     public Color ColorToModify2;

    public void Update()
    {
        if (Tempo != null && Tempo.MinionPicture!= null && Tempo.Minion != null)
        {
            Tempo.MinionPicture.GetComponent<Renderer>().material.SetColor("_Color", ColorToModify1);
            Tempo.Minion.GetComponent<Renderer>().material.SetColor("_Color", ColorToModify2);
        }
    }
    public void OnDisable()
    {
        if (Tempo != null && Tempo.MinionPicture != null && Tempo.Minion != null)
        {
            // Resets to opaque white, replacing the tint colours written by Update.
            Tempo.MinionPicture.GetComponent<Renderer>().material.SetColor("_Color", new Color(1,1,1,1));
            Tempo.Minion.GetComponent<Renderer>().material.SetColor("_Color", new Color(1,1,1,1));
        }
    }
}
}
