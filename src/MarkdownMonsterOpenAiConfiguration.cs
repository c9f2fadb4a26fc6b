/*
 * Extends the connection configuration with translation and summary settings, defaulting to
 * English source, German target and three summary sentences; each setter goes through the base
 * class's SetField.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using Westwind.AI.Configuration;
using Westwind.Utilities;

public class MarkdownMonsterOpenAiConfiguration : OpenAiConnectionConfiguration
{
    /// <summary>
    /// Read by the translation dialog's model as its starting source language.
    /// </summary>
    private string _sourceTranslationLanguage = "English";

    public string SourceTranslationLanguage
    {
        get => _sourceTranslationLanguage;
        set => SetField(ref _sourceTranslationLanguage, value);
    }

    private string _targetTranslationLanguage = "German";

    public string TargetTranslationLanguage
    {
        get => _targetTranslationLanguage;
        set => SetField(ref _targetTranslationLanguage, value);
    }


    private int _summarySentences = 3;

    public int SummarySentences
    {
        get => _summarySentences;
        set => SetField(ref _summarySentences, value);
    }
}
