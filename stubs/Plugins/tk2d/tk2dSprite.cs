// Stand-in for the 2D Toolkit plug-in (tk2dSprite): a sprite component holding the name of the sprite it shows.
using UnityEngine;

/// <summary>Shows one sprite of its collection, chosen by name.</summary>
public class tk2dSprite : MonoBehaviour
{
    private string _spriteName;

    /// <summary>Switches to the sprite of that name.</summary>
    public void SetSprite(string spriteName)
    {
        _spriteName = spriteName;
    }
}
