/*
 * While idle, each frame captures this object's position and rotation and checks the shake
 * condition. The first frame that meets the condition moves the camera by one random offset within
 * shakeAmount. After that, Shaking stays true and Update returns early until OnDisable clears it.
 */
using Assets.A_A_Test_place.Script;
using System;
using UnityEngine;

public class shake2__ : MonoBehaviour
{
    public Camera Camera;
    public bool Shaking;
    public Vector3 OriginalPos;
    public Quaternion OriginalRot;
    public float shake;
    public EffectSkeleton EffectSkeleton;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;
    
    public void Update()
    {
        if(Shaking)
        {
            return;
        }

        Shaking = true;

        OriginalPos = transform.position;

        OriginalRot = transform.rotation;

        if (shake > 0 || (EffectSkeleton != null && EffectSkeleton.IsEnabled))
        {
            Camera.transform.localPosition = OriginalPos + UnityEngine.Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime * decreaseFactor;
        }
        else if (Shaking)
        {
            Shaking = false;
        }
    }

    public void OnDisable()
    {
        Shaking = false;
    }
}
