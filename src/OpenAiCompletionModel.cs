/*
 * Holds references to the add-in, main window, completion window, configuration and application
 * model so one object can serve as a shared binding context. Only AppModel raises a change
 * notification; the other references are plain auto-properties, so bindings to them do not see
 * later reassignment.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MarkdownMonster;

namespace OpenAiAddin;

internal class OpenAiCompletionModel : INotifyPropertyChanged
{
    public OpenAiAddin Addin { get; set; }

    public MainWindow Window { get; set; }

    public OpenAiCompletion AddinCompletionWindow { get; set; }

    public OpenAiConfiguration Configuration { get; set; }

    private AppModel _appModel;

    public AppModel AppModel
    {
        get => _appModel;
        set
        {
            // Equals on objects uses reference equality unless AppModel overrides it, so assigning
            // the same instance again raises nothing.
            if (Equals(value, _appModel)) return;
            _appModel = value;
            OnPropertyChanged(nameof(AppModel));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Returns true only when the value changed and a notification for the calling property was
    /// raised.
    /// </summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
