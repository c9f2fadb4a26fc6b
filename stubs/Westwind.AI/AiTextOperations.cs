// Working replacement for the AI client library's text operations (the library is not served here):
// each is one prompt through GenericAiChatClient.
using System.Threading.Tasks;
using Westwind.AI.Chat;
using Westwind.AI.Configuration;

namespace Westwind.AI;

public class AiTextOperations
{
    private readonly OpenAiConnection _connection;

    /// <summary>
    /// Why the last operation returned null.
    /// </summary>
    public string ErrorMessage { get; set; }

    public AiTextOperations(OpenAiConnection connection)
    {
        _connection = connection;
    }

    public Task<string> Summarize(string text, int sentences = 3) =>
        Ask($"Summarize the following text in {sentences} sentences. Return only the summary.", text);

    public Task<string> TranslateText(string text, string sourceLanguage, string targetLanguage) =>
        Ask($"Translate the following text from {sourceLanguage} to {targetLanguage}. Keep its Markdown formatting and return only the translation.", text);

    public Task<string> CheckGrammar(string text) =>
        Ask("Correct the grammar and spelling of the following text. Keep its wording and Markdown formatting otherwise, and return only the corrected text.", text);

    private async Task<string> Ask(string systemPrompt, string text)
    {
        var client = new GenericAiChatClient(_connection);
        var result = await client.Complete(text, systemPrompt, false);
        ErrorMessage = client.ErrorMessage;
        return result;
    }
}
