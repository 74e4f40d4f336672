// Stand-in for the TextMesh Pro plug-in (TMPro.TextMeshProUGUI): the text component of UI (canvas) text objects.
namespace TMPro
{
    /// <summary>A text object on a UI canvas: all its behaviour is TMP_Text's.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
