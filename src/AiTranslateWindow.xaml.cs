/*
 * Hosts the translation dialog, bound to an AiTranslateWindowModel supplied by the caller.
 * TranslateText sends the original text to the AI completion service for the model's source and
 * target languages and writes the result back into the model, while IsBusy and the status bar
 * report progress and errors. The paste button inserts the translated text into the active editor,
 * either appended at a collapsed cursor position or over the current selection.
 */
using System.Threading.Tasks;
using System.Windows;
using FontAwesome6;
using MahApps.Metro.Controls;
using MarkdownMonster;
using MarkdownMonster.Windows;
using OpenAiAddin.AiChat;
using Westwind.Utilities;

namespace OpenAiAddin;

/// <summary>
/// Interaction logic for AiTranslateWindow.xaml
/// </summary>
public partial class AiTranslateWindow : MetroWindow
{
    public OpenAiAddin Addin { get; }

    public AiTranslateWindowModel Model { get; set; }

    private StatusBarHelper Status { get; set; }

    public AiTranslateWindow(AiTranslateWindowModel model)
    {
        Addin = model.Addin;

        InitializeComponent();

        Icon = OpenAiAddin.AiIcon;
        mmApp.SetThemeWindowOverride(this);

        Model = model;
        DataContext = Model;

        // Created after InitializeComponent, because it wraps the status text and icon controls
        // that call creates.
        Status = new StatusBarHelper(StatusText, StatusIcon);

    }

    private void ToolButtonConfiguration_Click(object sender, RoutedEventArgs e)
    {
        Model.Addin.OpenConfiguration();
    }

    private void ToolButtonCopyToClipboard_Click(object sender, RoutedEventArgs e)
    {
        ClipboardHelper.SetText(Model.TranslatedText);
    }

    private async void ToolButtonPasteText_Click(object sender, RoutedEventArgs e)
    {
        var editor = mmApp.Model.ActiveEditor;

        if (Model.PasteAction == PasteAction.Append)
        {
            // unselect so we don't paste inline with selected text
            await editor.JsEditor.SelectLine();

            // paste at current cursor location - user has to position cursor
            var selection = await editor.GetSelectionRange();
            var position = new AcePosition { row = selection.StartRow, column = selection.EndColumn };

            string resultText = TextTranslatedText.Text;

            // Setting start and end to the same position removes any remaining selection before
            // the text is inserted.
            await editor.SetSelectionRange(position, position);
            await editor.SetSelectionAndFocus(resultText);

            // close only if the window is still active
            if (IsActive)
                Close();
        }
        else
        {
            // replace at current cursor location
            await editor.SetSelectionAndFocus(TextTranslatedText.Text);
        }
    }

    private void TranslateButton_Click(object sender, RoutedEventArgs e)
    {
        // Not awaited; TranslateText reports its own errors through the status bar and resets
        // IsBusy in its finally block.
        AsyncUtils.FireAndForget(TranslateText());
    }

    public async Task<bool> TranslateText(string text = null)
    {
        // Null or empty text falls back to the model's OriginalText, which is what the button
        // click uses.
        if (string.IsNullOrEmpty(text))
            text = Model.OriginalText;

        Model.TranslatedText = "...translating...";

        var completion = new MarkdownMonsterAiCompletions();

        string result;

        try
        {
            Model.IsBusy = true;
            Status.ShowStatusProgress("Translating text...");
            result = await completion.Translate(text,
                Model.SourceLanguage,
                Model.TargetLanguage,
                noStatus: true);

            // An error message means failure: the placeholder is cleared and false is returned,
            // with IsBusy still reset by the finally block.
            if (!string.IsNullOrEmpty(completion.ErrorMessage))
            {
                Status.ShowStatusError(completion.ErrorMessage);
                Model.TranslatedText = string.Empty;
                return false;
            }
            else
                Status.ShowStatus();
        }
        finally
        {
            Model.IsBusy = false;
        }

        // Reached only on success; an exception from Translate skips this and propagates after
        // IsBusy is reset.
        Model.TranslatedText = result;

        return true;
    }
}
