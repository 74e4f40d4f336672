/*
 * Shakes the camera around OriginalPos while EffectSkeleton is enabled, and puts it back at
 * OriginalPos on the first frame after it turns off.
 */
using Assets.A_A_Test_place.Script;
using System;
using UnityEngine;

public class shake2 : MonoBehaviour
{
    public Camera Camera;
    public EffectSkeleton EffectSkeleton;
    public Vector3 OriginalPos;
    public float shake = 2;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;
    public bool IsPlayed;

    private void PlayOnce()
    {
        if (IsPlayed)
        {
            return;
        }

        IsPlayed = false;

        OriginalPos = Camera.transform.position;
    }
    
    void Update()
    {
        if (EffectSkeleton.IsEnabled)
        {
            // Reset every frame so it stays positive after the decrement, for example 2 - 0.017 =
            // 1.983 at 60 fps; that positive value lets the restore branch run once.
            shake = 2.0f;
            Camera.transform.localPosition = OriginalPos + UnityEngine.Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime * decreaseFactor;
        }
        // When the effect stops, the camera returns to OriginalPos once.
        if (shake > 0 && !EffectSkeleton.IsEnabled)
        {
            Camera.transform.localPosition = OriginalPos;
            shake = 0f;
        }
    }

    public void OnDisable()
    {
        if (shake < 0f)
        {
            shake = 0.0f;
            return;
        }
    }
}
