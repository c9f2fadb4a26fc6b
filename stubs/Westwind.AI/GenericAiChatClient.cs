// Working replacement for the AI client library's chat client (the library is not served here):
// posts OpenAI-style chat-completion requests over HTTP.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Westwind.AI.Configuration;

namespace Westwind.AI.Chat;

public class GenericAiChatClient
{
    private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromMinutes(3) };

    private readonly OpenAiConnection _connection;
    private readonly List<object> _history = new List<object>();

    public string ErrorMessage { get; set; }

    public GenericAiChatClient(OpenAiConnection connection)
    {
        _connection = connection;
    }

    /// <summary>
    /// Sends the prompts (with this client's earlier messages when includeHistory is set) and
    /// returns the answer's text, or null with ErrorMessage set.
    /// </summary>
    public async Task<string> Complete(string userPrompt, string systemPrompt, bool includeHistory)
    {
        ErrorMessage = null;
        if (_connection == null)
        {
            ErrorMessage = "No AI connection is configured. Add one in the AI Configuration.";
            return null;
        }

        var messages = new List<object>();
        if (!string.IsNullOrEmpty(systemPrompt))
            messages.Add(new { role = "system", content = systemPrompt });
        if (includeHistory)
            messages.AddRange(_history);
        var userMessage = new { role = "user", content = userPrompt };
        messages.Add(userMessage);

        var template = string.IsNullOrEmpty(_connection.EndpointTemplate) ? "{0}/chat/completions" : _connection.EndpointTemplate;
        var url = string.Format(template, _connection.Endpoint?.TrimEnd('/'), _connection.ModelId, _connection.ApiVersion);
        var body = JsonConvert.SerializeObject(new { model = _connection.ModelId, messages });

        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(body, Encoding.UTF8, "application/json")
            };
            if (!string.IsNullOrEmpty(_connection.ApiKey))
            {
                if (_connection.ProviderMode == AiProviderModes.Azure)
                    request.Headers.Add("api-key", _connection.ApiKey);
                else
                    request.Headers.Add("Authorization", "Bearer " + _connection.ApiKey);
            }

            using var response = await Http.SendAsync(request);
            var json = await response.Content.ReadAsStringAsync();
            var answer = JToken.Parse(string.IsNullOrWhiteSpace(json) ? "{}" : json);
            if (!response.IsSuccessStatusCode)
            {
                ErrorMessage = answer["error"]?["message"]?.ToString() ??
                               $"The AI service answered {(int)response.StatusCode} {response.ReasonPhrase}.";
                return null;
            }

            var text = answer["choices"]?[0]?["message"]?["content"]?.ToString();
            if (text == null)
            {
                ErrorMessage = "The AI service sent no answer.";
                return null;
            }

            _history.Add(userMessage);
            _history.Add(new { role = "assistant", content = text });
            return text;
        }
        catch (Exception ex)
        {
            ErrorMessage = ex.Message;
            return null;
        }
    }
}
