/*
 * Holds one completion prompt and the model name to send it with, and raises change notifications
 * so data bindings stay current. The two flags derived from the prompt text are computed on each
 * read and are not written by Newtonsoft.Json. The equality checks in the setters mean assigning
 * an unchanged value raises nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace OpenAiAddin;

/// <summary>
/// Prompt record for the completion window. Changing Prompt also raises IsEmpty, and changing
/// RevisedPrompt raises HasRevisedPrompt and IsEmpty, so bindings to those derived flags refresh.
/// </summary>
public class CompletionPrompt : INotifyPropertyChanged
{
    /// <summary>
    /// Backing fields start null, so a new instance reports IsEmpty true and HasRevisedPrompt
    /// false.
    /// </summary>
    private string _prompt;
    private string _revisedPrompt;

    public string Prompt
    {
        get => _prompt;
        set
        {
            // Returning early on an unchanged value keeps the extra IsEmpty notification from
            // firing on no-op assignments.
            if (value == _prompt) return;
            _prompt = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(IsEmpty));
        }
    }

   
    public string RevisedPrompt
    {
        get => _revisedPrompt;
        set
        {
            if (value == _revisedPrompt) return;
            _revisedPrompt = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(HasRevisedPrompt));
            OnPropertyChanged(nameof(IsEmpty));
        }
    }

  
    
    public string Model
    {
        get => _model;
        set
        {
            if (value == _model) return;
            _model = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Computed from RevisedPrompt on each read, so there is nothing to persist; it refreshes
    /// through the notification raised in the RevisedPrompt setter.
    /// </summary>
    [JsonIgnore]
    public bool HasRevisedPrompt => !string.IsNullOrEmpty(RevisedPrompt);

    /// <summary>
    /// True only when both texts are null or empty; for example Prompt "" with RevisedPrompt "x"
    /// gives false.
    /// </summary>
    [JsonIgnore]
    public bool IsEmpty => string.IsNullOrEmpty(Prompt) &&
                           string.IsNullOrEmpty(RevisedPrompt);
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Uses the type's default equality, so an equal value leaves the field alone, raises nothing
    /// and returns false.
    /// </summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }

    /// <summary>
    /// Initialized at construction even though it is declared last, so Model has this value until
    /// it is assigned.
    /// </summary>
    private string _model = "gpt-3.5-turbo";
}
