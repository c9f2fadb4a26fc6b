/*
 * Addin settings persisted as JSON through the Westwind AppConfiguration base class. They hold
 * recent chat and image prompts, default image size, style and quality, the cap on saved images,
 * the window position and the set of connections. The static constructor builds and initializes a
 * single instance, reached through Current, and the connection view model reads its connections
 * from there. Property setters raise PropertyChanged only when the new value differs from the
 * stored one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using MarkdownMonster.Annotations;
using MarkdownMonster.Windows;
using OpenAiAddin.AiImages;
using Westwind.AI.Configuration;
using Westwind.Utilities.Configuration;

namespace OpenAiAddin.Configuration;

public class OpenAiAddinConfiguration : AppConfiguration, INotifyPropertyChanged
{
    /// <summary>
    /// Runs once before the type is first used, so Current is created and initialized before any
    /// caller reads it.
    /// </summary>
    static OpenAiAddinConfiguration()
    {
        Current = new OpenAiAddinConfiguration();
        Current.Initialize();
    }

    public static OpenAiAddinConfiguration Current;

    public List<string> RecentChatPrompts { get; set; } = new List<string>();

    /// <summary>
    /// Observable, so a list bound to the image prompts updates as entries are added or removed.
    /// </summary>
    private ObservableCollection<ImagePrompt> _recentImagePrompts = new ObservableCollection<ImagePrompt>();
 
    private int _maxSavedImageCount = 50;
    private string _defaultImageSize = "1024x1024";
    private string _defaultImageStyle = "vivid";
    private string _defaultImageQuality = "standard";
    /// <summary>
    /// Starts as an empty set so Connections is non-null before any settings are loaded.
    /// </summary>
    private MarkdownMonsterOpenAiConfiguration _connections = new MarkdownMonsterOpenAiConfiguration();

    public WindowPosition WindowPosition { get; set; } = new WindowPosition();

    public MarkdownMonsterOpenAiConfiguration Connections
    {
        get => _connections;
        set
        {
            // Assigning an instance that Equals the current one raises no notification.
            if (Equals(value, _connections)) return;
            _connections = value;
            OnPropertyChanged();
        }
    }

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

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifies clients that a property value has changed.
    /// </summary>
    /// <param name="propertyName">Name of the property used to notify listeners.  This
    /// value is optional and can be provided automatically when invoked from compilers
    /// that support <see cref="CallerMemberNameAttribute"/>.</param>
    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Settings live in OpenAiAddIn.json under the application's common folder. When neither the
    /// file nor its folder exists, the folder is created so a later save has somewhere to write. An
    /// existing file or folder is left as it is.
    /// </summary>
    protected override IConfigurationProvider OnCreateDefaultProvider(string sectionName, object configData)
    {
        var provider = new JsonFileConfigurationProvider<OpenAiAddinConfiguration>()
        {
            JsonConfigurationFile = Path.Combine(MarkdownMonster.mmApp.Configuration.CommonFolder, "OpenAiAddIn.json")
        };

        if (!File.Exists(provider.JsonConfigurationFile) &&
            !Directory.Exists(Path.GetDirectoryName(provider.JsonConfigurationFile)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(provider.JsonConfigurationFile));
        }

        return provider;
    }
}
