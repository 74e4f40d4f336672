using UnityEngine;

/// <summary>
/// Screen mask of the deploy effect: its colour's alpha follows Curve over Duration seconds
/// from the moment the object is enabled.
/// </summary>
public class RendCardMask3_1 : MonoBehaviour
{
    public AnimationCurve Curve = AnimationCurve.Linear(0, 1, 1, 0);
    public float Duration = 1f;
    public Color MaskColor = Color.white;

    private Renderer _renderer;
    private float _startTime;

    public void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    public void OnEnable()
    {
        _startTime = Time.time;
        ApplyAlpha(0);
    }

    public void Update()
    {
        ApplyAlpha(Duration > 0 ? (Time.time - _startTime) / Duration : 1f);
    }

    private void ApplyAlpha(float time)
    {
        if (_renderer == null)
        {
            return;
        }
        var color = MaskColor;
        color.a = MaskColor.a * Curve.Evaluate(Mathf.Clamp01(time));
        _renderer.material.SetColor("_Color", color);
    }
}
