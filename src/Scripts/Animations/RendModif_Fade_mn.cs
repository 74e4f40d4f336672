/*
 * Tints one renderer: each frame, while Skeleton and its MinionPicture are set, writes
 * ColorToModify into that renderer's "_Color". OnDisable resets it to opaque white.
 */
using UnityEngine;
using Assets.Scripts.Controllers.Battle;
using Assets.A_A_Test_place.Script;

namespace Assets.Scripts.Animations {
    public class RendModif_Fade_mn : MonoBehaviour 
{
    public EffectSkeleton Skeleton;
     public Color ColorToModify;
    
    public void Update()
    {
        if (Skeleton != null && Skeleton.MinionPicture != null)
        {
            Skeleton.MinionPicture.GetComponent<Renderer>().material.SetColor("_Color", ColorToModify);
        }
    }
    public void OnDisable()
    {
        if (Skeleton != null && Skeleton.MinionPicture != null)
        {
            Skeleton.MinionPicture.GetComponent<Renderer>().material.SetColor("_Color", new Color(1,1,1,1));
        }
    }
}
}
