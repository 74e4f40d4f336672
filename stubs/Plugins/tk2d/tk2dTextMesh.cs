// Stand-in for the 2D Toolkit plug-in (tk2dTextMesh): a text mesh component holding its text and scale.
using UnityEngine;

/// <summary>
/// Holds the text and scale of a 2D Toolkit text. Nothing is drawn: sizes come from a plain layout
/// in which each character is half a unit wide and each line one unit high, times the scale.
/// </summary>
public class tk2dTextMesh : MonoBehaviour
{
    private const float GlyphWidth = 0.5f;
    private const float LineHeight = 1f;

    private string _text = string.Empty;
    private Vector3 _scale = Vector3.one;

    /// <summary>The displayed text.</summary>
    public string text
    {
        get { return _text; }
        set { _text = value; }
    }

    /// <summary>The scale of the glyphs.</summary>
    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    /// <summary>Builds the mesh from the current text and scale; with nothing drawn there is no mesh to build.</summary>
    public void Commit()
    {
    }

    /// <summary>The box the given string would take at the current scale, centred on the object.</summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        int lines = 0;
        int longest = 0;
        if (!string.IsNullOrEmpty(str))
        {
            foreach (string line in str.Split('\n'))
            {
                lines++;
                int length = line.TrimEnd('\r').Length;
                if (length > longest)
                {
                    longest = length;
                }
            }
        }
        Vector3 size = new Vector3(longest * GlyphWidth * _scale.x, lines * LineHeight * _scale.y, 0f);
        return new Bounds(Vector3.zero, size);
    }
}
