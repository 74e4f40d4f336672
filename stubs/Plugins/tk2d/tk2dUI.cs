// Stand-in for the 2D Toolkit plug-in (tk2dUITextInput, tk2dUIToggleControl): UI controls holding their values.
using UnityEngine;

/// <summary>A text input field holding its text.</summary>
public class tk2dUITextInput : MonoBehaviour
{
    private string _text = string.Empty;

    /// <summary>The text in the field.</summary>
    public string Text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }
}

/// <summary>An on/off toggle control (the game only holds a reference to it).</summary>
public class tk2dUIToggleControl : MonoBehaviour
{
}
