/*
 * Scrolls a material's "_MainTex" and "_Mask" texture offsets independently. Each frame, every
 * axis grows by frame time times a speed drawn at random between that axis's min and max, so the
 * scroll jitters. Offsets restart from the configured start values on Awake and on every OnEnable.
 * An axis whose loop flag is off stops at its end offset once it reaches or passes it. Each
 * texture is written only if the material has that property.
 */
using System;
using UnityEngine;

public class UVTextureMov_P : MonoBehaviour {


    [Header("_MainTex")]
    public float scrollSpeedUMin;
    public float scrollSpeedUMax;
    public float scrollSpeedVMin;
    public float scrollSpeedVMax;
    public float offsetU;
    public float offsetV;
    public float endOffsetU;
    public float endOffsetV;

    private float _curOffsetU;
    private float _curOffsetV;

    [Header("_Mask")]
    public float scrollSpeedUMaskMin;
    public float scrollSpeedUMaskMax;
    public float scrollSpeedVMaskMin;
    public float scrollSpeedVMaskMax;
    public float offsetUMask;
    public float offsetVMask;
    public float endOffsetUMask;
    public float endOffsetVMask;

    private float _curOffsetUMask;
    private float _curOffsetVMask;

    private string MainTex = "_MainTex";
    private string MaskTex = "_Mask";

    public bool IsLoopU = true;
    public bool IsLoopV = true;

    public bool IsLoopUMask = true;
    public bool IsLoopVMask = true;

    private Material _material;

	// Use this for initialization
	void Awake ()
	{
	    _curOffsetU = offsetU;
        _curOffsetV = offsetV;

        _curOffsetUMask = offsetUMask;
        _curOffsetVMask = offsetVMask;
	}

    void OnEnable()
    {
        _curOffsetU = offsetU;
        _curOffsetV = offsetV;
        _curOffsetUMask = offsetUMask;
        _curOffsetVMask = offsetVMask;
    }

    // Update is called once per frame
    void Update () {

        if (_material == null)
        {
            _material = GetComponent<Renderer>().material;
        }

        // The previous values let the end-offset tests tell whether this frame's step crossed the
        // end.
        float prevOffsetU = _curOffsetU;
        float prevOffsetV = _curOffsetV;

        float prevOffsetUMask = _curOffsetUMask;
        float prevOffsetVMask = _curOffsetVMask;

        // A new random speed is drawn every frame, so the step size changes from frame to frame.
        _curOffsetU += Time.deltaTime * UnityEngine.Random.Range(scrollSpeedUMin, scrollSpeedUMax);
        _curOffsetV += Time.deltaTime * UnityEngine.Random.Range(scrollSpeedVMin, scrollSpeedVMax);

        _curOffsetUMask += Time.deltaTime * UnityEngine.Random.Range(scrollSpeedUMaskMin, scrollSpeedUMaskMax);
        _curOffsetVMask += Time.deltaTime * UnityEngine.Random.Range(scrollSpeedVMaskMin, scrollSpeedVMaskMax);


        if (!IsLoopU)
        {
            // The product is zero or negative when the end lies between the old and new offset or
            // equals one of them, so this catches a crossing in either scroll direction. For
            // example, prev 0.9, cur 1.05 and end 1.0 give (-0.1)(0.05) < 0, which snaps the
            // offset to 1.0. After that, prev equals the end every frame, so the product stays
            // zero and the axis stays put.
            if ((prevOffsetU - endOffsetU) * (_curOffsetU - endOffsetU) <= 0)
            {
                _curOffsetU = endOffsetU;
            }
        }

        if (!IsLoopV)
        {
            if ((prevOffsetV - endOffsetV) * (_curOffsetV - endOffsetV) <= 0)
            {
                _curOffsetV = endOffsetV;
            }
        }

        if (!IsLoopUMask)
        {
            if ((prevOffsetUMask - endOffsetUMask) * (_curOffsetUMask - endOffsetUMask) <= 0)
            {
                _curOffsetUMask = endOffsetUMask;
            }
        }

        if (!IsLoopVMask)
        {
            if ((prevOffsetVMask - endOffsetVMask) * (_curOffsetVMask - endOffsetVMask) <= 0)
            {
                _curOffsetVMask = endOffsetVMask;
            }
        }

        if (_material.HasProperty(MaskTex))
        {
                _material.SetTextureOffset(MaskTex, new Vector2(_curOffsetUMask, _curOffsetVMask));
        }
        if (_material.HasProperty(MainTex))
        {
                _material.SetTextureOffset(MainTex, new Vector2(_curOffsetU, _curOffsetV));
        }
	}
}
