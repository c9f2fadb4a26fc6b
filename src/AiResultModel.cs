/*
 * Backs the result window's data binding, holding the title, result text and paste mode. It also
 * exposes the add-in's connection configuration so the window can switch the active AI connection.
 * Setters raise PropertyChanged only when the value changes, and ActiveConnection also hands the
 * chosen connection to the application.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MarkdownMonster;
using OpenAiAddin.Configuration;
using Westwind.AI.Configuration;

namespace OpenAiAddin;

public class AiResultModel: INotifyPropertyChanged
{
    public AiResultWindow Window { get; set; }
    public OpenAiAddin Addin { get; set; }
    private string _resultText;
    private string _displayTitle;
    private MarkdownMonsterOpenAiConfiguration _chatConfiguration;
    private PasteAction _pasteAction;


    // Access to the application model
    public AppModel AppModel { get; } = mmApp.Model;

    public AiResultModel(OpenAiAddin addin, AiResultWindow window)
    {
        Window = window;
        Addin = addin;

        // Uses the same configuration instance that other code reads through
        // OpenAiAddinConfiguration.Current.
        ChatConfiguration = OpenAiAddinConfiguration.Current.Connections;
    }


    public string ResultText
    {
        get => _resultText;
        set => SetField(ref _resultText, value);
    }

    public string DisplayTitle {
        get => _displayTitle;
        set => SetField(ref _displayTitle, value);
    }

    public MarkdownMonsterOpenAiConfiguration ChatConfiguration
    {
        get => _chatConfiguration;
        set
        {
            if (Equals(value, _chatConfiguration)) return;
            _chatConfiguration = value;
            OnPropertyChanged();
        }
    }

    public List<OpenAiConnection> Connections => ChatConfiguration.CompletionConnections;
    public OpenAiConnection ActiveConnection
    {
        get => ChatConfiguration.ActiveConnection;
        set
        {
            if (Equals(value, ChatConfiguration.ActiveConnection)) return;
            // The index is looked up in the configuration's Connections list. A connection not
            // found there (-1) leaves ActiveConnectionIndex unchanged, but the change is still
            // announced and still handed to mmApp.
            var index = ChatConfiguration.Connections.IndexOf(value);
            if (index != -1)
                ChatConfiguration.ActiveConnectionIndex = index;

            OnPropertyChanged();

            mmApp.OpenAiConnection = value;
        }
    }

    public PasteAction PasteAction
    {
        get => _pasteAction;
        set
        {
            if (value == _pasteAction) return;
            _pasteAction = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Plain auto-property that raises no change notification, so later changes are not seen by
    /// bindings; the window sets it in its object initializer before assigning DataContext.
    /// </summary>
    public bool ShowPasteButton { get; set; }

    #region INotify
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        // Returns false and raises nothing when the default comparer finds the values equal; e.g.
        // setting ResultText to the same string twice fires one event.
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
    #endregion
}
