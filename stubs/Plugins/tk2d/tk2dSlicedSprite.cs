// Stand-in for the 2D Toolkit plug-in (tk2dSlicedSprite): a nine-sliced sprite component holding its dimensions.
using UnityEngine;

/// <summary>A sprite stretched by its borders to the given dimensions.</summary>
public class tk2dSlicedSprite : MonoBehaviour
{
    private Vector2 _dimensions;

    /// <summary>The size of the sprite, in pixels.</summary>
    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}
