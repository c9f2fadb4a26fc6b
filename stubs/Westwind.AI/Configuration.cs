// Working replacement for the AI client library's connection settings (the library is not served here).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Westwind.AI.Configuration;

public enum AiProviderModes
{
    OpenAi,
    Azure,
    Ollama,
    Anthropic,
    GoogleGemini,
    PerplexityLabs,
    Local
}

public enum AiOperationModes
{
    Completion,
    Image
}

/// <summary>
/// One AI service account. EndpointTemplate builds the request URL from Endpoint ({0}),
/// ModelId ({1}) and ApiVersion ({2}); empty means "{0}/chat/completions".
/// </summary>
public class OpenAiConnection
{
    public string Name { get; set; }
    public string ModelId { get; set; }
    public string ApiKey { get; set; }
    public string Endpoint { get; set; }
    public string EndpointTemplate { get; set; }
    public string ApiVersion { get; set; }
    public AiProviderModes ProviderMode { get; set; }
    public AiOperationModes OperationMode { get; set; }

    /// <summary>
    /// A new connection for a provider tag (an AiProviderModes name), set up with that
    /// provider's usual endpoint. An unknown tag gives an OpenAI connection.
    /// </summary>
    public static OpenAiConnection Create(string tag, bool isImage)
    {
        Enum.TryParse(tag, out AiProviderModes mode);
        var connection = new OpenAiConnection
        {
            Name = mode + (isImage ? " Image" : string.Empty),
            ProviderMode = mode,
            OperationMode = isImage ? AiOperationModes.Image : AiOperationModes.Completion,
            Endpoint = mode switch
            {
                AiProviderModes.Azure => "https://your-resource.openai.azure.com",
                AiProviderModes.Ollama => "http://localhost:11434/v1",
                AiProviderModes.Anthropic => "https://api.anthropic.com/v1",
                AiProviderModes.GoogleGemini => "https://generativelanguage.googleapis.com/v1beta/openai",
                AiProviderModes.PerplexityLabs => "https://api.perplexity.ai",
                AiProviderModes.Local => "http://localhost:1234/v1",
                _ => "https://api.openai.com/v1"
            }
        };
        if (mode == AiProviderModes.Azure)
        {
            connection.EndpointTemplate = "{0}/openai/deployments/{1}/chat/completions?api-version={2}";
            connection.ApiVersion = "2024-02-15-preview";
        }
        else if (mode == AiProviderModes.PerplexityLabs)
            connection.EndpointTemplate = "{0}/chat/completions";

        return connection;
    }

    public override string ToString() => Name;
}

/// <summary>
/// The stored connections and which of them is active for completions and for images. Only the
/// indexes are stored; the active connections are read through them.
/// </summary>
public class OpenAiConnectionConfiguration : INotifyPropertyChanged
{
    private List<OpenAiConnection> _connections = new List<OpenAiConnection>();
    private int _activeConnectionIndex;
    private int _activeImageConnectionIndex;

    public List<OpenAiConnection> Connections
    {
        get => _connections;
        set
        {
            if (!SetField(ref _connections, value)) return;
            OnPropertyChanged(nameof(ActiveConnection));
            OnPropertyChanged(nameof(ActiveImageConnection));
            OnPropertyChanged(nameof(CompletionConnections));
        }
    }

    public int ActiveConnectionIndex
    {
        get => _activeConnectionIndex;
        set
        {
            if (SetField(ref _activeConnectionIndex, value))
                OnPropertyChanged(nameof(ActiveConnection));
        }
    }

    public int ActiveImageConnectionIndex
    {
        get => _activeImageConnectionIndex;
        set
        {
            if (SetField(ref _activeImageConnectionIndex, value))
                OnPropertyChanged(nameof(ActiveImageConnection));
        }
    }

    /// <summary>
    /// The completion connection at ActiveConnectionIndex, else the first completion connection;
    /// null when there is none. Setting one from Connections moves the index to it.
    /// </summary>
    [JsonIgnore]
    public OpenAiConnection ActiveConnection
    {
        get => GetActive(ActiveConnectionIndex, AiOperationModes.Completion);
        set
        {
            var index = Connections.IndexOf(value);
            if (index > -1)
                ActiveConnectionIndex = index;
        }
    }

    [JsonIgnore]
    public OpenAiConnection ActiveImageConnection
    {
        get => GetActive(ActiveImageConnectionIndex, AiOperationModes.Image);
        set
        {
            var index = Connections.IndexOf(value);
            if (index > -1)
                ActiveImageConnectionIndex = index;
        }
    }

    [JsonIgnore]
    public List<OpenAiConnection> CompletionConnections =>
        Connections.Where(c => c.OperationMode == AiOperationModes.Completion).ToList();

    private OpenAiConnection GetActive(int index, AiOperationModes mode)
    {
        var connection = Connections.ElementAtOrDefault(index);
        if (connection?.OperationMode == mode)
            return connection;
        return Connections.FirstOrDefault(c => c.OperationMode == mode);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
