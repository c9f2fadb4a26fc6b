/*
 * Carries the addin, title, result text, paste mode and paste-button flag that AiResultWindow
 * copies into its model.
 */
using System.Windows.Controls;

namespace OpenAiAddin;

public class AiResultWindowParms
{

    /// <summary>
    /// The paste button is shown unless this is cleared.
    /// </summary>
    public bool ShowPasteButton { get; set; } = true;

    public AiResultWindowParms(OpenAiAddin addin)
    {
        Addin = addin;
    }

    public OpenAiAddin Addin { get; set; }

    public string ResultText { get; set; }


    public string TitleText { get; set; }

    public PasteAction PasteAction { get; set; }

}
