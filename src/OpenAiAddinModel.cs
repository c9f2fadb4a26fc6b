using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using MarkdownMonster;
using MarkdownMonster.Annotations;
using OpenAiAddin.AiImages;
using OpenAiAddin.Configuration;
using Westwind.AI.Configuration;

namespace OpenAiAddin;

/// <summary>
/// View model for the image tool window. It raises change notifications so bindings that depend on
/// a value refresh along with it.
/// </summary>
public class OpenAiAddinModel : INotifyPropertyChanged
{
    private AppModel _appModel;
    private ImagePrompt _inputImagePrompt = new ImagePrompt();
    private ImagePrompt _activeImagePrompt = new ImagePrompt();
    private bool _isBusy;
    private bool _showRevisedPrompt;

    public OpenAiAddinModel()
    {
       // Settings come from the shared static instance, so this model edits the same object that
       // gets saved. If Current is replaced later, this model keeps the old one.
       AddinConfiguration =OpenAiAddinConfiguration.Current;

    }

    public OpenAiAddin Addin { get; set; }

    public MainWindow Window { get; set; }


    /// <summary>
    /// Active Window for the Add in
    /// </summary>
    public OpenAiImageWindow AddinImageWindow { get; set; }
    

    public OpenAiAddinConfiguration AddinConfiguration { get; set; }



    /// <summary>
    /// Looked up again on every read, so a change of active image connection in settings shows up
    /// here. It can be null.
    /// </summary>
    public OpenAiConnection Connection => AddinConfiguration.Connections.ActiveImageConnection;



    /// <summary>
    /// With no connection or no model id this counts as DALL-E, while the gpt-image check counts as
    /// false. Both prefix checks are case-sensitive.
    /// </summary>
    private bool isDallE3 => Connection?.ModelId?.StartsWith("dall-e") ?? true;
    private bool isGptImage1 => Connection?.ModelId?.StartsWith("gpt-image") ?? false;


    /// <summary>
    /// The App Model (MainWindowModel) that holds the global document list 
    /// and other global UI state values.
    /// 
    /// Useful to act on those global objects that contain the active document
    /// and the document list.
    /// </summary>
    public AppModel AppModel
    {
        get => _appModel;
        set
        {
            if (Equals(value, _appModel)) return;
            _appModel = value;
            OnPropertyChanged();
        }
    }
    

    /// <summary>
    /// Loads all images for the specified collection.
    /// </summary>
    /// <param name="prompts"></param>
    /// <returns></returns>
    public async Task LoadAllImagesAsync(ObservableCollection<ImagePrompt> prompts = null) 
    {
        // A null argument falls back to the saved recent prompts.
        if (prompts == null)
            prompts = AddinConfiguration.RecentImagePrompts;

        foreach (var imgPrompt in prompts) 
        {
            // Images load one at a time, and an exception stops the rest. The collection must not
            // change while this loop awaits, or the enumerator throws on its next step.
            await imgPrompt.GetImageSourceAsync();
        }
    }


    /// <summary>
    /// The currently active image prompt - when set a prompt
    /// is shown in the preview area to allow viewing the image
    /// </summary>
    public ImagePrompt ActiveImagePrompt
    {
        get => _activeImagePrompt;
        set
        {
            if (Equals(value, _activeImagePrompt)) return;
            _activeImagePrompt = value;
            OnPropertyChanged();
            // IsActiveImagePrompt is derived from this value, so it is raised too. Setting null
            // clears the preview.
            OnPropertyChanged(nameof(IsActiveImagePrompt));
        }
    }

    public bool IsActiveImagePrompt => ActiveImagePrompt != null;

    /// <summary>
    /// The prompt that is displayed in the textbox for prompt editing
    /// </summary>
    public ImagePrompt InputImagePrompt
    {
        get => _inputImagePrompt;
        set
        {
            if (Equals(value, _inputImagePrompt)) return;
            _inputImagePrompt = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Used to determine whether to show the revised prompt
    /// </summary>
    public bool ShowRevisedPrompt
    {
        get => _showRevisedPrompt;
        set
        {
            if (value == _showRevisedPrompt) return;
            _showRevisedPrompt = value;
            OnPropertyChanged();
        }
    }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (value == _isBusy) return;
            _isBusy = value;
            OnPropertyChanged();
            // IsNotBusy has no field of its own and must be raised with IsBusy.
            OnPropertyChanged(nameof(IsNotBusy));
        }
    }

    public bool IsNotBusy => !IsBusy;

    public Task<bool> OpenContextMenu()
    {
        return Task.FromResult(true);
    }
    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifies clients that a property value has changed.
    /// </summary>
    /// <param name="propertyName">Name of the property used to notify listeners.  This
    /// value is optional and can be provided automatically when invoked from compilers
    /// that support <see cref="System.Runtime.CompilerServices.CallerMemberNameAttribute"/>.</param>

    [NotifyPropertyChangedInvocator]
    public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }


    #endregion
}
