/*
 * Shows an AI grammar check or dictation cleanup as a diff and lets the user edit and accept the
 * result. The window is its own DataContext: OldText and NewText hold copies hard-wrapped at
 * ColumnWidth for the diff view, EditText holds the unwrapped editable result, and _sourceText
 * keeps the original text for re-running the check. CheckGrammar fills NewText and EditText from
 * the completion service. Typing in the edit box mirrors into both, and Accept hands EditText and
 * OldText to the caller's Accepted callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using FontAwesome6;
using MahApps.Metro.Controls;
using MarkdownMonster;
using MarkdownMonster.Windows;
using OpenAiAddin.AiChat;
using OpenAiAddin.Configuration;
using Westwind.Utilities;

namespace OpenAiAddin;

/// <summary>
/// Interaction logic for DiffViewerWindow.xaml
/// </summary>
public partial class DiffViewerWindow : MetroWindow, INotifyPropertyChanged
{
    /// <summary>
    /// original text
    /// </summary>
    public string OldText
    {
        get => _oldText;
        set
        {
            if (Equals(value, _oldText)) return;
            // The text is stored wrapped at ColumnWidth, while the check above compares the
            // incoming unwrapped value, so ColumnWidth must be set before assigning.
            _oldText = MarkdownUtilities.BreakParagraphsAtWidth(value, ColumnWidth);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// New (changed text)
    /// </summary>
    public string NewText
    {
        get => _newText;
        set
        {
            if (Equals(value, _newText)) return;
            _newText = MarkdownUtilities.BreakParagraphsAtWidth(value, ColumnWidth);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Editable spot for user editing of the text
    /// </summary>
    public string EditText
    {
        get => _editText;
        set
        {
            if (value == _editText) return;
            _editText = value;
            OnPropertyChanged();
        }
    }

    
    public OpenAiAddin Addin { get; }
    public AppModel AppModel => mmApp.Model;




    /// <summary>
    /// Maximum columns width for the diff display.
    /// Explicit line breaks are applied to the old and new text
    /// </summary>
    public int ColumnWidth { get; set; } = 50;

    /// <summary>
    /// Status bar helper instance
    /// </summary>
    public StatusBarHelper Status { get; set; }


    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            SetField(ref _isBusy, value);
            // Accept binds to IsNotBusy, so it is enabled only while no check runs.
            OnPropertyChanged(nameof(IsNotBusy));
        }
    }

    public bool IsNotBusy => !IsBusy;




    private string _oldText;
    private string _newText;

    private string _editText;
    private string _sourceText;
    private OpenAiAddinConfiguration _configuration;
    private bool _isBusy;

    public DiffViewerWindow(string oldText, string newText, int columnWidth = 40, OpenAiAddin addin = null)
    {
        InitializeComponent();

        Icon = OpenAiAddin.AiIcon;
        mmApp.SetThemeWindowOverride(this);


        Status = new StatusBarHelper(StatusText, StatusIcon);


        // Assigned before OldText and NewText because their setters wrap with it; otherwise they
        // would wrap at the property default of 50 instead of the caller's value.
        ColumnWidth = columnWidth;
        Addin = addin;
        OldText = oldText;
        _sourceText = oldText;
        NewText = newText;
        EditText = newText; // preset for editing
        DiffView.FontSize = 14;

        Configuration = OpenAiAddinConfiguration.Current;
        DataContext = this;
    }

    /// <summary>
    /// Checks grammar on text
    /// </summary>
    public async Task<bool> CheckGrammar(string text = null, bool isDictationText = false)
    {
        // The fallback is the text the window was opened with, without the breaks OldText holds.
        if (string.IsNullOrEmpty(text))
            text = _sourceText;

        var completion = new MarkdownMonsterAiCompletions();


        // Both are cleared first so nothing stale shows while the request runs; on error they stay
        // empty.
        NewText = string.Empty;
        EditText = string.Empty;

        try
        {
            IsBusy = true;


            string result;
            // isDictationText selects cleanup of dictated text instead of a grammar check; both
            // paths share the same error and result handling.
            if (!isDictationText)
            {
                Status.ShowStatusProgress("Checking grammar...");
                result = await completion.CheckGrammar(text,true);
            }
            else
            {
                Status.ShowStatusProgress("Cleaning up text...");
                result = await completion.CleanupDictationText(text);
            }

            if (!string.IsNullOrEmpty(completion.ErrorMessage))
            {
                Status.ShowStatusError(completion.ErrorMessage);
                // Returns false with IsBusy reset by the finally block; an exception from the
                // service propagates after the same reset.
                return false;
            }

            // "EQ" marks text the service left unchanged.
            if (result == "EQ")
                result = text;

            NewText = result;
            EditText = result;

            Status.ShowStatus();
        }
        finally
        {
            IsBusy = false;
        }

        return true;
    }

    public Func<GrammarResult, Task> Accepted { get; set; }

    private void btnAcceptGrammar_Click(object sender, RoutedEventArgs e)
    {
        // Nothing happens when no Accepted callback is set; the OldText passed here is the wrapped
        // copy, not the original text.
        Accepted?.Invoke(new GrammarResult
        {
            NewText = EditText,
            OldText = OldText,
            Accepted = true
        });
    }


    private void TextEditText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        var text = TextEditText.Text;
        // Mirroring edits into NewText wraps them again at ColumnWidth and raises its change
        // event, so NewText tracks what the user types.
        EditText = text;
        NewText = text;
    }
    

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }



    // INotify Members
    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public OpenAiAddinConfiguration Configuration
    {
        get => _configuration;
        set
        {
            if (Equals(value, _configuration)) return;
            _configuration = value;
            OnPropertyChanged();
        }
    }

    private void ToolButtonConfiguration_Click(object sender, RoutedEventArgs e)
    {
        Addin?.OpenConfiguration();
    }

    private void btnCheckGrammar_Click(object sender, RoutedEventArgs e)
    {
        // Called with no arguments, so the check runs on _sourceText; it is not awaited, and
        // errors appear in the status bar.
        AsyncUtils.FireAndForget( CheckGrammar());
    }
}

/// <summary>
/// Payload for Accepted: the edited text, the wrapped original, and a flag the accept button sets
/// to true.
/// </summary>
public class GrammarResult
{
    public string NewText { get; set; }
    public string OldText { get; set; }

    public bool Accepted { get; set; }
}
