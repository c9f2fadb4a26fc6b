// Plain stand-in for the host editor's main window (the host editor is not rebuilt): the document
// as read-only text above a status bar.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using FontAwesome6.Fonts;
using MarkdownMonster.Windows;

namespace MarkdownMonster;

public class MainWindow : Window
{
    private readonly StatusBarHelper _status;

    public MainWindow(MarkdownDocumentEditor editor)
    {
        Title = "Host editor stand-in";
        Width = 900;
        Height = 600;

        // The host editor lets the user edit the document in its editor control; here it is
        // read-only text bound one way to editor.Markdown.
        var document = new TextBox
        {
            IsReadOnly = true,
            TextWrapping = TextWrapping.Wrap,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            FontFamily = new FontFamily(mmApp.Configuration.Editor.Font),
            FontSize = mmApp.Configuration.Editor.FontSize
        };
        document.SetBinding(TextBox.TextProperty, new Binding(nameof(editor.Markdown)) { Source = editor, Mode = BindingMode.OneWay });

        var statusIcon = new ImageAwesome { Margin = new Thickness(2, 0, 5, 0) };
        var statusText = new TextBlock();
        _status = new StatusBarHelper(statusText, statusIcon);
        _status.ShowStatus();

        var statusBar = new StatusBar();
        statusBar.Items.Add(new StackPanel { Orientation = Orientation.Horizontal, Children = { statusIcon, statusText } });
        DockPanel.SetDock(statusBar, Dock.Bottom);
        Content = new DockPanel { Children = { statusBar, document } };
    }

    public void ShowStatus(string message = null, int timeout = 0) => _status.ShowStatus(message, timeout);

    public void ShowStatusProgress(string message) => _status.ShowStatusProgress(message);

    public void ShowStatusError(string message, int timeout = 0) => _status.ShowStatusError(message, timeout);

    /// <summary>
    /// The stand-in renders no preview: the window already shows the current text.
    /// </summary>
    public Task PreviewMarkdownAsync() => Task.CompletedTask;
}
