/*
 * Turns the active editor's text and the add-in's active AI connection into summarize, translate,
 * grammar-check and dictation-cleanup operations. Selection- and document-level methods read text
 * from the active editor and pass it to Summarize, Translate or CheckGrammar; the document-level
 * ones strip front matter first. Those three build a new AiTextOperations client for each call,
 * show status-bar progress unless noStatus is set, and return the AI result or null. A null return
 * comes with a message stored through SetError, which callers read from ErrorMessage or HasError.
 * Window helpers open result, translate and diff windows centered on the main window, and an
 * accepted diff is written back over the editor selection.
 */
using System;
using System.Threading.Tasks;
using MarkdownMonster;
using MarkdownMonster.AddIns;
using Westwind.AI.Chat;
using MarkdownMonster.Utilities;
using Westwind.AI.Configuration;
using Westwind.Utilities;
using DiffPlex;
using DiffPlex.DiffBuilder;
using OpenAiAddin.Configuration;
using Westwind.Utilities.Configuration;
using MarkdownMonster.Windows;
using OpenAiAddin.AiChat;
using FontAwesome6;
using Westwind.AI;

namespace OpenAiAddin.AiChat;

public class MarkdownMonsterAiCompletions
{
    /// <summary>
    /// Summarizes the current selection; an empty selection sets an error and returns null without
    /// contacting the AI service.
    /// </summary>
    public async Task<string> SummarizeSelection(int summarySentences)
    {
        var text = await mmApp.Model?.ActiveEditor?.GetSelection();
        if (string.IsNullOrEmpty(text))
        {
            SetError("No text selected to summarize.");
            return null;
        }

        return await Summarize(text, summarySentences);
    }


    public async Task<string> SummarizeDocument(int summarySentences = 3)
    {
        // The empty check runs before front matter is stripped, so a document holding only front
        // matter passes here and is then stopped by Summarize with "Nothing to summarize."
        var text = await mmApp.Model.ActiveEditor?.GetMarkdown(); 

        if (string.IsNullOrEmpty(text))
        {
            SetError("The document is empty - nothing to summarize.");
            return null;
        }

        text = MarkdownUtilities.StripFrontMatter(text);

        return await Summarize(text, summarySentences);
    }

    /// <summary>
    /// Set noStatus to keep the status bar untouched, for example when the caller shows its own
    /// progress.
    /// </summary>
    public async Task<string> Summarize(string text, int numberOfSentences = 3, bool noStatus = false)
    {
        var conn =  OpenAiAddinConfiguration.Current.Connections.ActiveConnection;
        var client = new AiTextOperations(conn);

        if (string.IsNullOrEmpty(text))
        {
            SetError("Nothing to summarize.");
            return null;
        }

        try
        {
            if (!noStatus)
                mmApp.Model.Window.ShowStatusProgress("Summarizing text...");

            var summary = await client.Summarize(text,numberOfSentences);
            // A null summary means the client failed; its ErrorMessage is copied here so callers
            // of this class can see why.
            if (summary == null)
            {
                var error = client.ErrorMessage;
                if (!noStatus)
                    mmApp.Model.Window.ShowStatusError(error, mmApp.Constants.LongStatusbarTimeout);

                SetError(error);
                return null;
            }
            if (!noStatus)
                mmApp.Model.Window.ShowStatus();  // default status - clear


            return summary;
        }
        catch (Exception ex)
        {
            if (!noStatus)
                mmApp.Model.Window.ShowStatusError(ex.Message, mmApp.Constants.LongStatusbarTimeout);

            SetError(ex);
            return null;
        }
    }


    /// <summary>
    /// Translates the selection; a null selection becomes an empty string so Translate reports
    /// "Nothing to translate." instead of failing.
    /// </summary>
    public async Task<string> TranslateSelection(string sourceLanguage = null, string targetLanguage = null)
    {
  
        var text = await mmApp.Model.ActiveEditor?.GetSelection();
        if (text is null) text = string.Empty;


        return await Translate(text, sourceLanguage, targetLanguage);
    }

    
    public async Task<string> TranslateDocument(string sourceLanguage = null, string targetLanguage = null)
    {
        var text = await mmApp.Model.ActiveEditor?.GetMarkdown(); 

        if (string.IsNullOrEmpty(text))
        {
            SetError("The document is empty - nothing to translate.");
            return null;
        }

        text = MarkdownUtilities.StripFrontMatter(text);

        return await Translate(text, sourceLanguage,targetLanguage);
    }

     
    /// <summary>
    /// Only null languages fall back to the configured defaults: Translate(text, "", null) sends ""
    /// as the source and the configured target language.
    /// </summary>
    public async Task<string> Translate(string text, string sourceLanguage = null, string targetLanguage = null, bool noStatus = false)
    {
        var config = OpenAiAddinConfiguration.Current.Connections;

        if (sourceLanguage == null)
            sourceLanguage = config.SourceTranslationLanguage;

        if (targetLanguage == null)
            targetLanguage = config.TargetTranslationLanguage;

        var conn = OpenAiAddinConfiguration.Current.Connections.ActiveConnection;
        var client = new AiTextOperations(conn);

        if (string.IsNullOrEmpty(text))
        {
            SetError("Nothing to translate.");
            return null;
        }

        try
        {
            if (!noStatus)
                mmApp.Model.Window.ShowStatusProgress("Translating text...");

            var translation = await client.TranslateText(text,sourceLanguage,targetLanguage);
            if (translation == null)
            {
                var errorMessage = client.ErrorMessage;
                SetError(errorMessage);

                if (!noStatus)
                    mmApp.Model.Window.ShowStatusError(
                        errorMessage, mmApp.Constants.LongStatusbarTimeout);

                return null;
            }
            if (!noStatus)
                mmApp.Model.Window.ShowStatus();  // default status - clear


            return translation;
        }
        catch (Exception ex)
        {
            if (!noStatus)
                mmApp.Model.Window.ShowStatusError("Translation failed: " + ex.Message, 
                    mmApp.Constants.LongStatusbarTimeout);

            SetError(ex);
            return null;
        }
    }

     
    /// <summary>
    /// Without explicit text this uses the selection, or the current line when nothing is selected.
    /// </summary>
    public async Task<string> CheckGrammarSelection(string text = null)
    {
        if (string.IsNullOrEmpty(text))
            text = await GetSelectionOrParagraph();

        if (string.IsNullOrEmpty(text))
        {
            SetError("No text selected to check grammar on.");
            return null;
        }

        return await CheckGrammar(text);
    }

    public async Task<string> CheckGrammar(string text, bool noStatus = false)
    {
        var conn = OpenAiAddinConfiguration.Current.Connections.ActiveConnection;
        var client = new AiTextOperations(conn);

        if (string.IsNullOrEmpty(text))
        {
            SetError("Nothing to check.");
            return null;
        }

        try
        {
            if (!noStatus)
                mmApp.Model.Window.ShowStatusProgress("Checking grammar...");

            var correctedText = await client.CheckGrammar(text);
            if (correctedText == null)
            {
                var errorMessage = client.ErrorMessage;
                if (!noStatus)
                    mmApp.Model.Window.ShowStatusError(
                        errorMessage, mmApp.Constants.LongStatusbarTimeout);

                SetError(errorMessage);
                return null;
            }

            if (!noStatus)
                mmApp.Model.Window.ShowStatus(); // Clear custom status

            // Returns the marker "EQ" when the model gives back exactly the same string, so
            // callers can tell "no changes" from corrected text; null still means failure. The
            // comparison is exact, so a single whitespace difference returns the corrected text.
            if (correctedText == text)
                return "EQ";

            return correctedText;
        }
        catch (System.Exception ex)
        {
            if (!noStatus)
                mmApp.Model.Window.ShowStatusError("Grammar check failed: " + ex.Message, 
                    mmApp.Constants.LongStatusbarTimeout);

            SetError(ex);
            return null;
        }
    }

    public void OpenAiResultWindow(AiResultWindowParms parms)
    {
        var window = new AiResultWindow(parms);
        window.Owner = mmApp.Model.Window;
        window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        // Show is modeless, so this returns at once while the window stays open.
        window.Show();
    }

    public AiTranslateWindow OpenAiTranslateWindow(AiTranslateWindowModel parms)
    {
        var window = new AiTranslateWindow(parms);
        window.Owner = mmApp.Model.Window;
        window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        window.Show();

        // Returned so the caller can keep working with the open window.
        return window;
    }

    /// <summary>
    /// Opens a diff viewer showing changes between old text and new text
    /// </summary>
    /// <param name="oldText">Original text</param>
    /// <param name="newText">Modified text</param>
    /// <param name="columnWidth">Width of each column in characters</param>
    /// <returns>The diff window instance</returns>
    public DiffViewerWindow CreateDiffWindow(string oldText, string newText, int columnWidth = 55, OpenAiAddin addin = null)
    {        
        var diffWindow = new DiffViewerWindow(oldText, newText, columnWidth, addin);
        diffWindow.Owner = mmApp.Model.Window;
        diffWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        diffWindow.Title = "Compare Grammar Differences";

        // Writes the new text only when the user accepted and the editor still has a non-empty
        // selection; the selection range is then replaced. Otherwise nothing is written. The
        // window is closed in every case.
        diffWindow.Accepted += async (gr) =>
        {
            if (gr.Accepted)
            {
                var text = await mmApp.Model.ActiveEditor?.GetSelection();
                if (!string.IsNullOrEmpty(text))
                {
                    var range = await mmApp.Model.ActiveEditor.JsEditor.GetSelectionRange();
                    await mmApp.Model.ActiveEditor.JsEditor.ReplaceSelectionRange(range, gr.NewText);
                    await mmApp.Model.ActiveEditor.IsDirty(false);

                    // Refreshes the preview so the replaced text shows up there.
                    await mmApp.Model.Window.PreviewMarkdownAsync();
                }
            }

            diffWindow?.Close();
        };

        return diffWindow;
    }

    public async Task<string> CleanupDictationText(string text, string documentContext = null)
    { 
        if (string.IsNullOrEmpty(text))
        { 
            SetError("Nothing to check.");
            return null;
        }

        var conn = OpenAiAddinConfiguration.Current.Connections.ActiveConnection;        
        // Uses a general chat client rather than AiTextOperations, because this operation supplies
        // its own system prompt.
        var client = new GenericAiChatClient(conn);

        // Asks for only the cleaned text, so the result can be inserted without trimming any
        // surrounding explanation.
        var prompt = "You are an editor cleaning up input from voice dictation. Focus on punctuation and grammar and leave content as is as much as possible. Return only the cleaned up text in your response.";
        var userPrompt = text;
        // With context, the user prompt becomes the context followed by the dictated text under
        // separate headings, so the model sees the surrounding document but is told which part to
        // clean.
        if (!string.IsNullOrEmpty(documentContext))
        {
            userPrompt = $"The document context is as follows:\n\n{documentContext}\n\n" +
                         $"The actual text to cleanup is the following:\n\n{userPrompt}";
        }

        // Unlike the other operations, nothing here catches exceptions; a failed call records the
        // client's error through SetError.
        var result = await client.Complete(userPrompt, prompt, false) ;
        if (result == null)
            SetError(client.ErrorMessage);
        return result;
    }

    /// <summary>
    /// With selectionOnly the selection is returned as is, even when empty. Otherwise an empty
    /// selection falls back to the current line, and selectParagraph also selects that line in the
    /// editor so that a later selection replacement targets it.
    /// </summary>
    public async Task<string> GetSelectionOrParagraph(bool selectionOnly = false, bool selectParagraph = false)
    {
        var text = await mmApp.Model.ActiveEditor.GetSelection();

        if (!selectionOnly && string.IsNullOrEmpty(text))
        {
            text = await mmApp.Model.ActiveEditor.GetCurrentLine();
            if (selectParagraph)
                await mmApp.Model.ActiveEditor.JsEditor.SelectLine(-1);
        }

        return text;

    }

    #region Error Handling

    /// <summary>
    /// Error message set if the Ai service actions fail
    /// </summary>
    public string ErrorMessage
    {
        get { return _ErrorMessage; }
        set { _ErrorMessage = value; }
    }
    string _ErrorMessage;


    public bool HasError
    {
        // Any non-empty message counts, including one left from an earlier call on this instance.
        get { return !string.IsNullOrEmpty(ErrorMessage); }
    }


    /// <summary>
    /// A null message clears ErrorMessage to an empty string, which makes HasError false.
    /// </summary>
    protected void SetError(string message = null)
    {
        if (message == null)
        {
            ErrorMessage = string.Empty;
            return;
        }

        ErrorMessage = message;
    }

    /// <summary>
    /// With checkInner the innermost exception's message is stored; calls in this class pass only
    /// the exception, so the outer message is used.
    /// </summary>
    protected void SetError(Exception ex, bool checkInner = false)
    {
        if (ex == null)
        {
            ErrorMessage = string.Empty;
            return;
        }

        Exception e = ex;
        if (checkInner)
            e = ex.GetBaseException();

        // Replaces any earlier message, as the string overload does.
        ErrorMessage = e.Message;
    }
    #endregion
}
