/*
 * Stores the add-in's settings: endpoint templates, provider mode, encrypted API keys, recent
 * prompts and image-generation defaults. A static constructor creates the single Current instance
 * and initializes it, and initialization gets its storage from OnCreateDefaultProvider, a JSON
 * file in the application's common folder. Keys go through mmApp.EncryptString when set, so the
 * property getters return encrypted text and the Unencrypted properties decrypt on demand.
 * Property setters raise change notifications so settings forms bound to Current refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Windows.Controls;
using System.Xml.Serialization;
using MarkdownMonster;
using MarkdownMonster.Annotations;
using MarkdownMonster.Windows;
using OpenAiAddin.AiImages;
using Westwind.Utilities;
using Westwind.Utilities.Configuration;

namespace OpenAiAddin;

public class OpenAiConfiguration : AppConfiguration, INotifyPropertyChanged
{
    internal const string DefaultAzurePreviewVersion = "2024-02-15-preview";
    
    /// <summary>
    /// {0} is the slot that the request path is formatted into.
    /// </summary>
    public string OpenAiEndPointTemplate { get; set; } = "https://api.openai.com/v1/{0}";

    public string AzureOpenAiPreviewVersion { get; set; } = "default";
    
    /// <summary>
    /// Three slots: the first two are joined by a slash and the third becomes the api-version query
    /// value.
    /// </summary>
    public string AzureOpenAiEndPointTemplate { get; set; } = "{0}/{1}?api-version={2}";
    
    public List<string> RecentChatPrompts { get; set; } = new List<string>();

    public WindowPosition WindowPosition { get; set; } = new WindowPosition();

    private string _providerMode = "openai";

    public string ProviderMode
    {
        get => _providerMode;
        set
        {
            if (value == _providerMode) return;
            _providerMode = value;
            OnPropertyChanged();
            // IsAzure depends on ProviderMode, so its notification is raised here as well.
            OnPropertyChanged(nameof(IsAzure));
        }
    }

    private string _openAiApiKey;

    /// <summary>
    /// The getter returns the encrypted text held in the field; code that needs the usable key
    /// reads OpenAiApiKeyUnencrypted.
    /// </summary>
    public string OpenAiApiKey
    {
        get => _openAiApiKey;
        set
        {
            if (value == _openAiApiKey) return;
            _openAiApiKey = mmApp.EncryptString(value);
            OnPropertyChanged(nameof(OpenAiApiKey));
        }
    }
    
    /// <summary>
    /// Gives null instead of decrypting when no key is stored.
    /// </summary>
    [JsonIgnore]
    public string OpenAiApiKeyUnencrypted =>
        string.IsNullOrEmpty(_openAiApiKey) ? null : mmApp.DecryptString(_openAiApiKey);

    private string _azureOpenAiKey;

    /// <summary>
    /// Stored encrypted in the same way as OpenAiApiKey; AzureApiKeyUnencrypted gives the plain
    /// value.
    /// </summary>
    public string AzureOpenAiKey
    {
        get => _azureOpenAiKey;
        set
        {
            if (value == _azureOpenAiKey) return;
            _azureOpenAiKey = mmApp.EncryptString(value);
            OnPropertyChanged(nameof(AzureOpenAiKey));
        }
    }
    public string AzureApiKeyUnencrypted =>
        string.IsNullOrEmpty(_azureOpenAiKey) ? null : mmApp.DecryptString(_azureOpenAiKey);


    private string _azureOpenAiEndPoint = "https://api.openai.com/v1/";

    public string AzureOpenAiEndPoint
    {
        get => _azureOpenAiEndPoint;
        set
        {
            if (value == _azureOpenAiEndPoint) return;
            _azureOpenAiEndPoint = value;
            OnPropertyChanged(nameof(AzureOpenAiEndPoint));
        }
    }
    
    /// <summary>
    /// Compared case-insensitively, so "Azure" and "AZURE" both select Azure.
    /// </summary>
    public bool IsAzure => ProviderMode.Equals("azure", StringComparison.OrdinalIgnoreCase);
    
    /// <summary>
    /// True with an OpenAI key alone, or with both an Azure key and an Azure endpoint; an Azure key
    /// with an empty endpoint and no OpenAI key gives false. It tests the stored encrypted values
    /// only for emptiness.
    /// </summary>
    public bool HasKeys => 
            !string.IsNullOrEmpty(OpenAiApiKey) ||
            (!string.IsNullOrEmpty(AzureOpenAiKey) && 
             !string.IsNullOrEmpty(AzureOpenAiEndPoint));

    #region AI Generator Settings

    private string _defaultAiMode = "image";

    /// <summary>
    /// Assigned once by the static constructor and used as the shared settings instance.
    /// </summary>
    public static OpenAiConfiguration Current;

    public string DefaultAiMode
    {
        get => _defaultAiMode;
        set
        {
            if (value == _defaultAiMode) return;
            _defaultAiMode = value;
            OnPropertyChanged();
        }
    }

    private int _maxSavedImageCount = 50;

    public int MaxSavedImageCount
    {
        get => _maxSavedImageCount;
        set
        {
            if (value == _maxSavedImageCount) return;
            _maxSavedImageCount = value;
            OnPropertyChanged();
        }
    }

    private string _defaultImageSize = "1024x1024";

    public string DefaultImageSize
    {
        get => _defaultImageSize;
        set
        {
            if (value == _defaultImageSize) return;
            _defaultImageSize = value;
            OnPropertyChanged();
        }
    }

    private string _defaultImageStyle = "vivid";

    public string DefaultImageStyle
    {
        get => _defaultImageStyle;
        set
        {
            if (value == _defaultImageStyle) return;
            _defaultImageStyle = value;
            OnPropertyChanged();
        }
    }

    private string _defaultImageQuality = "standard";

    public string DefaultImageQuality
    {
        get => _defaultImageQuality;
        set
        {
            if (value == _defaultImageQuality) return;
            _defaultImageQuality = value;
            OnPropertyChanged();
        }
    }

    private ObservableCollection<ImagePrompt> _recentImagePrompts = new ObservableCollection<ImagePrompt>();

    /// <summary>
    /// Replacing the whole collection raises PropertyChanged, while adding or removing items is
    /// reported by the collection's own change events.
    /// </summary>
    public ObservableCollection<ImagePrompt> RecentImagePrompts
    {
        get => _recentImagePrompts;
        set
        {
            if (Equals(value, _recentImagePrompts)) return;
            _recentImagePrompts = value;
            OnPropertyChanged();
        }
    }
    
    
    #endregion


    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Runs once, before the first use of the type, so Current exists and is loaded before any code
    /// reads it.
    /// </summary>
    static OpenAiConfiguration()
    {
        OpenAiConfiguration.Current = new OpenAiConfiguration();
        OpenAiConfiguration.Current.Initialize();
    }


    /// <summary>
    /// Called during initialization to choose where settings are read and written; here a JSON file
    /// named OpenAiAddIn.json in the application's common folder.
    /// </summary>
    protected override IConfigurationProvider OnCreateDefaultProvider(string sectionName, object configData)
    {
        var provider = new JsonFileConfigurationProvider<OpenAiConfiguration>
        {
            JsonConfigurationFile = Path.Combine(mmApp.Configuration.CommonFolder, "OpenAiAddIn.json")
        };


        // The folder is created only when both the file and its folder are missing, so a later
        // save has a directory to write into.
        if (!File.Exists(provider.JsonConfigurationFile) &&
            !Directory.Exists(Path.GetDirectoryName(provider.JsonConfigurationFile)))
            Directory.CreateDirectory(Path.GetDirectoryName(provider.JsonConfigurationFile));

        return provider;
    }
}
