/*
 * Holds the translation dialog's bindable state: original and translated text, source and target
 * languages, the busy flag and the active AI connection. Language changes are written straight
 * through to the add-in's shared connection configuration, which the constructor also reads its
 * starting languages from. The derived properties ShowPasteButton and IsNotBusy stay in sync
 * because the setters they depend on raise their change events.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MarkdownMonster;
using OpenAiAddin.Configuration;
using Westwind.AI.Configuration;

namespace OpenAiAddin;

public class AiTranslateWindowModel : INotifyPropertyChanged
{
        private string _originalText;
        private string _translatedText;
        private string _targetLanguage;
        private string _sourceLanguage;
        private string _titleText;
        private bool _isBusy;
        private MarkdownMonsterOpenAiConfiguration _chatConfiguration;
        private bool _showPasteButton;
    
        /// <summary>
        /// Taken from the configuration when the model is built, unlike ActiveConnection, which
        /// reads ChatConfiguration on every get.
        /// </summary>
        public List<OpenAiConnection> Connections { get; set; } = OpenAiAddinConfiguration.Current.Connections.CompletionConnections;

        public AppModel AppModel { get; set; } = mmApp.Model;

        public AiTranslateWindowModel(OpenAiAddin addin)
        {
            Addin = addin;


            ChatConfiguration = OpenAiAddinConfiguration.Current.Connections;

            var config = OpenAiAddinConfiguration.Current.Connections;
            // Going through the setters writes the same values back to the configuration and
            // raises change events.
            TargetLanguage = config.TargetTranslationLanguage;
            SourceLanguage = config.SourceTranslationLanguage;

            // Built once here, so later language changes do not update the title; the
            // configuration defaults give "Translation from English to German".
            TitleText = $"Translation from {SourceLanguage} to {TargetLanguage}";

        }


        public OpenAiAddin Addin { get; set; }
        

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

        public OpenAiConnection ActiveConnection
        {
            get => ChatConfiguration.ActiveConnection;
            set
            {
                if (Equals(value, ChatConfiguration.ActiveConnection)) return;
                // Only ActiveConnectionIndex moves here. A connection missing from Connections
                // (-1) leaves the index as it is but still raises the change.
                var index = ChatConfiguration.Connections.IndexOf(value);
                if (index != -1)
                    ChatConfiguration.ActiveConnectionIndex = index;

                OnPropertyChanged();
            }
        }


        public string TitleText
        {
            get => _titleText;
            set => SetField(ref _titleText, value);
        }




        public string OriginalText
        {
            get => _originalText;
            set => SetField(ref _originalText, value);
        }

        public string TranslatedText
        {
            get => _translatedText;
            set
            {
                SetField(ref _translatedText, value);
                // ShowPasteButton's getter depends on TranslatedText, so its binding is refreshed
                // on every set, even when SetField found the value equal.
                OnPropertyChanged(nameof(ShowPasteButton));
            }
               
        }


        public string SourceLanguage
        {
            get => _sourceLanguage;
            set
            {
                SetField(ref _sourceLanguage, value);
                // Written to the configuration on each set, including unchanged values.
                OpenAiAddinConfiguration.Current.Connections.SourceTranslationLanguage = value;
            }
        }

        public string TargetLanguage
        {
            get => _targetLanguage;
            set
            {
                SetField(ref _targetLanguage, value);
                OpenAiAddinConfiguration.Current.Connections.TargetTranslationLanguage = value;
            }
        }

        public bool ShowPasteButton
        {
            // True only when enabled and a translation exists; e.g. enabled with TranslatedText
            // null or empty yields false.
            get => _showPasteButton && !string.IsNullOrEmpty(TranslatedText);
            set => SetField(ref _showPasteButton, value);
        }

        public PasteAction PasteAction { get; set; }


        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                SetField(ref _isBusy, value);
                // IsNotBusy is computed, so it needs its own notification whenever IsBusy is set.
                OnPropertyChanged(nameof(IsNotBusy));
            }
        }

        public bool IsNotBusy => !IsBusy;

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
