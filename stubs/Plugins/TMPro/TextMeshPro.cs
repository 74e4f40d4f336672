// Stand-in for the TextMesh Pro plug-in (TMPro.TextMeshPro): the text component of 3D (mesh) text objects.
namespace TMPro
{
    /// <summary>A text object placed in the scene: all its behaviour is TMP_Text's.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
