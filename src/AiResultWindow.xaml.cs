using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MarkdownMonster;

namespace OpenAiAddin;

/// <summary>
/// Interaction logic for AiResultWindow.xaml
/// </summary>
public partial class AiResultWindow : MetroWindow
{
    public OpenAiAddin Addin { get; }

    public AiResultModel Model { get; set; }
    
    /// <summary>
    /// Builds the model from the parms and binds it. The result box uses the editor's font and
    /// size, so the text looks as it will once pasted.
    /// </summary>
    public AiResultWindow(AiResultWindowParms parms)
    {
        Addin = parms.Addin;

        InitializeComponent();

        Icon = OpenAiAddin.AiIcon;
        mmApp.SetThemeWindowOverride(this);

        Model = new AiResultModel(Addin, this)
        {
            DisplayTitle = parms.TitleText,
            ResultText = parms.ResultText,
            PasteAction = parms.PasteAction,
            ShowPasteButton = parms.ShowPasteButton
        };
        DataContext = Model;

        
        TextResultText.FontFamily = new System.Windows.Media.FontFamily(mmApp.Configuration.Editor.Font);
        TextResultText.FontSize = mmApp.Configuration.Editor.FontSize;
    }

    private void ToolButtonConfiguration_Click(object sender, RoutedEventArgs e)
    {
        Model.Addin.OpenConfiguration();
    }

    private void ToolButtonCopyToClipboard_Click(object sender, RoutedEventArgs e)
    {
        ClipboardHelper.SetText(Model.ResultText);
    }

    private async void ToolButtonPasteText_Click(object sender, RoutedEventArgs e)
    {
        var editor = mmApp.Model.ActiveEditor;
        
        if (Model.PasteAction == PasteAction.Append)
        {
            var selText = await editor.GetSelection();
            var hasSelection = !string.IsNullOrEmpty(selText);


            // Reads the TextBox rather than Model.ResultText, because the binding only pushes
            // edits on lost focus. The trailing newline ends the block. With a selection, two
            // leading newlines make the result start as its own paragraph.
            var resultText = TextResultText.Text + "\n";

            if (hasSelection)
            {
                resultText = "\n\n" + resultText;
            }
            
            // you can't insert multiple lines at the end with selection - we have to first remove trailing selection
            // before we can paste
            var selection = await editor.GetSelectionRange();
            // Collapsing the selection to its end point makes the paste go after the selected text
            // instead of replacing it.
            var position = new AcePosition { row = selection.EndRow, column = selection.EndColumn };

            await editor.SetSelectionRange(position, position);

            // paste to end - with our without new lines
            await editor.SetSelectionAndFocus(resultText);

            Close();            
        }
        else
        {
            // replace at current cursor location
            // Replace mode writes the result over the current selection.
            await editor.SetSelectionAndFocus(TextResultText.Text);
            Close();
        }
        
        
    }
}
