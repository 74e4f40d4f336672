/*
 * Advances a U/V offset pair at constant speeds without touching any material. It exposes the pair
 * through CurOffsetU and CurOffsetV, and UVTextureMovSyncConcrete applies those values to its own
 * renderer each frame. Offsets reset on Awake and OnEnable, and an axis with looping off stops at
 * its end offset.
 */
using UnityEngine;

public class UVtextureMovSync : MonoBehaviour
{
    public float offsetu;
    public float offsetv;
    public float endOffsetU;
    public float endOffsetV;

    public float scrollSpeedu = 0.5f;
    public float scrollSpeedv = 0.5f;

    private float _curOffsetU;
    private float _curOffsetV;

    public bool IsLoopU = true;
    public bool IsLoopV = true;

    public float CurOffsetU
    {
        get
        {
            return _curOffsetU;
        }
    }

    public float CurOffsetV
    {
        get
        {
            return _curOffsetV;
        }
    }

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

        float prevOffsetU = _curOffsetU;
        float prevOffsetV = _curOffsetV;

        _curOffsetU += Time.deltaTime * scrollSpeedu;
        _curOffsetV += Time.deltaTime * scrollSpeedv;

        if (!IsLoopU)
        {
            // A non-positive product means the end was reached or passed this frame, in either
            // direction. Afterwards prev equals the end, so the axis stays there.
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
    }
}
