/*
 * Every frame, while Skeleton is assigned, deactivates Minion1, so it stays hidden even if
 * reactivated.
 */
using Assets.A_A_Test_place.Script;
using UnityEngine;

public class RendModif_swith : MonoBehaviour 
{
   public EffectSkeleton Skeleton;
    public GameObject Minion1;

    public void Update()
    {
        if (Skeleton !=null)
        {
            Minion1.SetActive(false);
        }

    }
}
