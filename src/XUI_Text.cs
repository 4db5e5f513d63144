using UnityEngine.UI;

/// <summary>
/// A Text that the UI manager refreshes when the language changes.
/// </summary>
public class XUI_Text : Text
{
    /// <summary>
    /// No language table is loaded, so the text is set again as it is.
    /// </summary>
    public void Refresh()
    {
        text = text;
    }
}
