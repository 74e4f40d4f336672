/*
 * Scrolls one texture offset of this renderer's material at constant U and V speeds, restarting
 * from offsetu/offsetv on Awake and on each OnEnable. An axis with its loop flag off halts at its
 * end offset. The texture named by TextureName is moved if the material has it, and "_MainTex"
 * otherwise.
 */
using UnityEngine;

public class UVtextureMov : MonoBehaviour
{
    public float offsetu;
    public float offsetv;
    public float endOffsetU;
    public float endOffsetV;

    public string TextureName = string.Empty;

    public float scrollSpeedu = 0.5f;
    public float scrollSpeedv = 0.5f;

    private float _curOffsetU;
    private float _curOffsetV;

    public bool IsLoopU = true;
    public bool IsLoopV = true;

    private Material _material;

    // Use this for initialization
    void Awake()
    {
        _curOffsetU = offsetu;
        _curOffsetV = offsetv;
    }

    void OnEnable() 
    {
        _curOffsetU = offsetu;
        _curOffsetV = offsetv;   
    }

    // Update is called once per frame
    void Update()
    {

        if (_material == null)
        {
            _material = GetComponent<Renderer>().material;
        }

        float prevOffsetU = _curOffsetU;
        float prevOffsetV = _curOffsetV;

        _curOffsetU += Time.deltaTime*scrollSpeedu;
        _curOffsetV += Time.deltaTime*scrollSpeedv;

        if (!IsLoopU)
        {
            // A non-positive product means the end lies between the previous and new offset. For
            // example, speed 0.5, prev 0.98, end 1.0 and a 0.1 s frame give 1.03 and (-0.02)(0.03)
            // < 0, so U snaps to 1.0.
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

        if (_material.HasProperty(TextureName))
        {
            _material.SetTextureOffset(TextureName, new Vector2(_curOffsetU, _curOffsetV));
        }
        else
        {
            _material.SetTextureOffset("_MainTex", new Vector2(_curOffsetU, _curOffsetV));
        }
    }
}
