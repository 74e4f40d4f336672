// Stand-in for the UniPasteBoard clipboard plug-in: keeps the copied text in the process (there is no desktop clipboard to reach).
/// <summary>The clipboard: the last string set is held in memory.</summary>
public static class UniPasteBoard
{
    private static string _clipboard = string.Empty;

    /// <summary>Puts the text on the (in-process) clipboard.</summary>
    public static void SetClipBoardString(string text)
    {
        _clipboard = text ?? string.Empty;
    }
}
