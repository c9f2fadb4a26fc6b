using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MarkdownMonster;
using MarkdownMonster.AddIns;
using OpenAiAddin.AiChat;
using OpenAiAddin.Configuration;

namespace OpenAiAddin;

/// <summary>
/// The add-in the host editor creates and starts. Each menu entry runs one job through a new
/// MarkdownMonsterAiCompletions and shows a failed call's ErrorMessage on the main window.
/// </summary>
public class OpenAiAddin : MarkdownMonsterAddin
{
    /// <summary>
    /// Icon of the add-in's windows: a blank placeholder, as the artwork is not in this repo.
    /// </summary>
    public static ImageSource AiIcon { get; } =
        BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4);

    public override void OnApplicationStart()
    {
        MenuItems.Add(new AddInMenuItem { Caption = "Summarize", Execute = Summarize });
        MenuItems.Add(new AddInMenuItem { Caption = "Translate", Execute = Translate });
        MenuItems.Add(new AddInMenuItem { Caption = "Check Grammar", Execute = CheckGrammar });
        MenuItems.Add(new AddInMenuItem { Caption = "Clean Up Dictation", Execute = CleanUpDictation });
        MenuItems.Add(new AddInMenuItem { Caption = "AI Configuration", Execute = () => { OpenConfiguration(); return Task.CompletedTask; } });
    }

    /// <summary>
    /// Summarizes the selection, or the document when nothing is selected.
    /// </summary>
    public async Task Summarize()
    {
        var completions = new MarkdownMonsterAiCompletions();
        var sentences = OpenAiAddinConfiguration.Current.Connections.SummarySentences;
        var selection = await mmApp.Model.ActiveEditor.GetSelection();

        var summary = string.IsNullOrEmpty(selection)
            ? await completions.SummarizeDocument(sentences)
            : await completions.SummarizeSelection(sentences);
        if (summary == null)
        {
            ShowError(completions);
            return;
        }

        completions.OpenAiResultWindow(new AiResultWindowParms(this)
        {
            TitleText = "Summary",
            ResultText = summary,
            PasteAction = PasteAction.Append
        });
    }

    /// <summary>
    /// Translates the selection, or the document when nothing is selected.
    /// </summary>
    public async Task Translate()
    {
        var completions = new MarkdownMonsterAiCompletions();
        var text = await mmApp.Model.ActiveEditor.GetSelection();

        var translation = string.IsNullOrEmpty(text)
            ? await completions.TranslateDocument()
            : await completions.TranslateSelection();
        if (translation == null)
        {
            ShowError(completions);
            return;
        }

        if (string.IsNullOrEmpty(text))
            text = MarkdownUtilities.StripFrontMatter(await mmApp.Model.ActiveEditor.GetMarkdown());

        completions.OpenAiTranslateWindow(new AiTranslateWindowModel(this)
        {
            OriginalText = text,
            TranslatedText = translation,
            ShowPasteButton = true
        });
    }

    /// <summary>
    /// Checks the selection, or selects and checks the current line, and shows the corrections in
    /// a diff window whose Accept writes them over the selection.
    /// </summary>
    public async Task CheckGrammar()
    {
        var completions = new MarkdownMonsterAiCompletions();
        var text = await completions.GetSelectionOrParagraph(selectParagraph: true);

        var result = await completions.CheckGrammarSelection(text);
        if (result == null)
        {
            ShowError(completions);
            return;
        }

        if (result == "EQ")
        {
            mmApp.Model.Window.ShowStatus("The grammar check found nothing to change.", mmApp.Constants.LongStatusbarTimeout);
            return;
        }

        completions.CreateDiffWindow(text, result, addin: this).Show();
    }

    /// <summary>
    /// Cleans up dictated text in the selection or current line, in a diff window like the
    /// grammar check.
    /// </summary>
    public async Task CleanUpDictation()
    {
        var completions = new MarkdownMonsterAiCompletions();
        var text = await completions.GetSelectionOrParagraph(selectParagraph: true);

        var window = completions.CreateDiffWindow(text, string.Empty, addin: this);
        window.Show();
        await window.CheckGrammar(text, isDictationText: true);
    }

    public void OpenConfiguration()
    {
        var form = new OpenAiConfigurationForm(this) { Owner = mmApp.Model.Window };
        form.Show();
    }

    private static void ShowError(MarkdownMonsterAiCompletions completions)
    {
        mmApp.Model.Window.ShowStatusError(completions.ErrorMessage, mmApp.Constants.LongStatusbarTimeout);
    }
}
