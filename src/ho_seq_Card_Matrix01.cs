using UnityEngine;

/// <summary>
/// Matrix stripes of the deploy effect: the texture scrolls down while the object is enabled
/// and starts from the top again each time it is enabled.
/// </summary>
public class ho_seq_Card_Matrix01 : MonoBehaviour
{
    public float Speed = 1f;

    private Renderer _renderer;
    private float _offset;

    public void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    public void OnEnable()
    {
        _offset = 0;
        ApplyOffset();
    }

    public void Update()
    {
        // The offset wraps at 1, where the texture repeats.
        _offset = Mathf.Repeat(_offset + Speed * Time.deltaTime, 1f);
        ApplyOffset();
    }

    private void ApplyOffset()
    {
        if (_renderer != null)
        {
            _renderer.material.mainTextureOffset = new Vector2(0, -_offset);
        }
    }
}
