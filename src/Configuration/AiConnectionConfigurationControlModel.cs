/*
 * View model behind the connection configuration control, bound as its DataContext.
 * AiOperationMode decides whether ActiveConnection, Connections and ApiKeyWatermark work on the
 * image connection or the chat connection. Unless assigned, the configuration used is the one held
 * by the shared addin configuration, so edits change that shared object directly. Setters raise
 * PropertyChanged for dependent properties and call back into the control to switch the
 * provider-specific panels. Validate collects errors for the active connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using MarkdownMonster.Windows;
using Westwind.AI.Configuration;
using Westwind.Utilities;


namespace OpenAiAddin.Configuration;

public class AiConnectionConfigurationControlModel : INotifyPropertyChanged
{
    private readonly OpenAiConfigurationForm _window;
    /// <summary>
    /// Falls back to the control's host window when no window was passed to the constructor.
    /// </summary>
    public OpenAiConfigurationForm Window => _window ?? ConfigurationControl?.Window;
    public AiConnectionConfigurationControl ConfigurationControl { get; }

    public ValidationErrorCollection ValidationErrors { get; } = new ValidationErrorCollection();

    public AiConnectionConfigurationControlModel(OpenAiConfigurationForm window, AiConnectionConfigurationControl aiConnectionConfigurationControl)
    {
        _window = window;
        ConfigurationControl = aiConnectionConfigurationControl;
    }



    private AiOperationModes _aiOperationMode;



    /// <summary>
    /// IsImageMode is derived from this value, so a change notifies both properties.
    /// </summary>
    public AiOperationModes AiOperationMode
    {
        get => _aiOperationMode; 
        set
        {
            if (value == _aiOperationMode) return;
            _aiOperationMode = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(IsImageMode));
        }
    }


    public bool IsImageMode => AiOperationMode == AiOperationModes.Image;


    public string DisplayTitle
    {
        get
        {
            switch (AiOperationMode)
            {
                case AiOperationModes.Completion:
                    return "OpenAI Completion Provider";
                case AiOperationModes.Image:
                    return "OpenAI Image Provider";
                // Any mode other than Completion yields the image title.
                default:
                    return "OpenAI Image Provider";
            }
        }
    }


    /// <summary>
    /// Routes to the image or chat slot by mode. The setter returns early when the value is
    /// unchanged, and it updates the panels only for a non-null value.
    /// </summary>
    public OpenAiConnection ActiveConnection
    {
        get
        {
            if (AiOperationMode == AiOperationModes.Image)
                return ChatConfiguration.ActiveImageConnection;
            return ChatConfiguration.ActiveConnection;

        }
        set
        {
            if (AiOperationMode == AiOperationModes.Image)
            {
                if (Equals(value, ChatConfiguration.ActiveImageConnection)) return;
                ChatConfiguration.ActiveImageConnection = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ApiKeyWatermark));

                if (value != null)
                    ConfigurationControl?.UpdateDisplayControls(value.ProviderMode);
            }
            else
            {
                if (Equals(value, ChatConfiguration.ActiveConnection)) return;
                ChatConfiguration.ActiveConnection = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ApiKeyWatermark));

                if(value != null)
                    ConfigurationControl?.UpdateDisplayControls(value.ProviderMode);
            }
            
        }

    }

    /// <summary>
    /// Builds a new filtered list on every read, so the control must rebind its list after adding
    /// or removing connections.
    /// </summary>
    public List<OpenAiConnection> Connections => ChatConfiguration.Connections.
                                                    Where(c => c.OperationMode == AiOperationMode).ToList();

    private MarkdownMonsterOpenAiConfiguration _chatConfiguration;
    public MarkdownMonsterOpenAiConfiguration ChatConfiguration
    {
        // Bound lazily to the shared addin configuration's connections the first time it is read.
        get => _chatConfiguration ??= OpenAiAddinConfiguration.Current.Connections;
        set
        {
            if (Equals(value, _chatConfiguration)) return;
            _chatConfiguration = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(Connections));
            OnPropertyChanged(nameof(ApiKeyWatermark));
        }
    }

    /// <summary>
    /// Call after any key or selection change. Panels are left untouched when no connection is
    /// active.
    /// </summary>
    public void UpdateApiKeyDisplay()
    {
        OnPropertyChanged(nameof(ApiKeyWatermark));
        if (ActiveConnection != null)
            ConfigurationControl.UpdateDisplayControls(ActiveConnection.ProviderMode);
    }

    /// <summary>
    /// Returns the entry prompt when there is no active connection or when it has no key. Otherwise
    /// it says a key is set, since the password box cannot show the stored value.
    /// </summary>
    public string ApiKeyWatermark
    {
        get
        {
            if (AiOperationMode == AiOperationModes.Image)
            {
                if (string.IsNullOrEmpty(ChatConfiguration.ActiveImageConnection?.ApiKey))
                    return "Enter your OpenAI API Key";
            }
            else
            {
                if (string.IsNullOrEmpty(ChatConfiguration.ActiveConnection?.ApiKey))
                    return "Enter your OpenAI API Key";
            
            }
            return "<API key is set - use X button to clear>";
        }
    }


    public event PropertyChangedEventHandler PropertyChanged;


    public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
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

    /// <summary>
    /// Errors accumulate rather than stopping at the first one: a connection with neither endpoint
    /// nor model id yields two entries. A key is required only for the OpenAi and Azure providers,
    /// so a Local connection without a key can still pass.
    /// </summary>
    public bool Validate()
    {
        ValidationErrors.Clear();

        if (ActiveConnection == null)
        {
            ValidationErrors.Add("No connection selected.");
            return false;
        }

        if (string.IsNullOrEmpty(ActiveConnection.Endpoint))
            ValidationErrors.Add("The Endpoint URL is required.");

        if (string.IsNullOrEmpty(ActiveConnection.ModelId))
            ValidationErrors.Add("Model Id is missing.");

        if (ActiveConnection.ProviderMode == AiProviderModes.OpenAi ||
            ActiveConnection.ProviderMode == AiProviderModes.Azure)
        {
            if (string.IsNullOrEmpty(ActiveConnection.ApiKey))
                ValidationErrors.Add("Api Key is missing.");
        }

        return ValidationErrors.Count < 1;
    }

}
