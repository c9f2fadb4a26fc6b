using System.Windows;
using MahApps.Metro.Controls;
using MarkdownMonster;
using MarkdownMonster.Windows;

namespace OpenAiAddin.Configuration;

/// <summary>
/// Edits the completion connections and saves the add-in settings.
/// </summary>
public partial class OpenAiConfigurationForm : MetroWindow
{
    public OpenAiAddin Addin { get; }

    public StatusBarHelper Status { get; }

    /// <summary>
    /// Added in code: a generated field of this type would not compile, as the class OpenAiAddin
    /// hides the namespace of the same name.
    /// </summary>
    public AiConnectionConfigurationControl CompletionConnections { get; } = new AiConnectionConfigurationControl();

    public OpenAiConfigurationForm(OpenAiAddin addin)
    {
        Addin = addin;

        InitializeComponent();

        Icon = OpenAiAddin.AiIcon;
        mmApp.SetThemeWindowOverride(this);

        Status = new StatusBarHelper(StatusText, StatusIcon);
        PanelMain.Children.Add(CompletionConnections);
    }

    /// <summary>
    /// Saves and closes when the active connection is valid, else lists what is missing.
    /// </summary>
    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
        var model = CompletionConnections.Model;
        if (!model.Validate())
        {
            Status.ShowStatusError(model.ValidationErrors.ToString());
            return;
        }

        OpenAiAddinConfiguration.Current.Write();
        Close();
    }
}
