// Stand-in for the DiffPlex.Wpf viewer (not served here): two panes of lines, coloured by the diff
// that the served DiffPlex package computes.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DiffPlex.DiffBuilder;
using DiffPlex.DiffBuilder.Model;

namespace DiffPlex.Wpf.Controls;

/// <summary>
/// Shows OldText and NewText side by side; both are bindable and redraw the panes on change.
/// </summary>
public class DiffViewer : UserControl
{
    public static readonly DependencyProperty OldTextProperty = DependencyProperty.Register(
        nameof(OldText), typeof(string), typeof(DiffViewer), new PropertyMetadata(null, OnTextChanged));

    public static readonly DependencyProperty NewTextProperty = DependencyProperty.Register(
        nameof(NewText), typeof(string), typeof(DiffViewer), new PropertyMetadata(null, OnTextChanged));

    public string OldText
    {
        get => (string)GetValue(OldTextProperty);
        set => SetValue(OldTextProperty, value);
    }

    public string NewText
    {
        get => (string)GetValue(NewTextProperty);
        set => SetValue(NewTextProperty, value);
    }

    private readonly StackPanel _oldPane = new StackPanel();
    private readonly StackPanel _newPane = new StackPanel();

    public DiffViewer()
    {
        var grid = new Grid();
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        var newScroll = new ScrollViewer { Content = _newPane };
        Grid.SetColumn(newScroll, 1);
        grid.Children.Add(new ScrollViewer { Content = _oldPane });
        grid.Children.Add(newScroll);
        Content = grid;
    }

    private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var viewer = (DiffViewer)d;
        var diff = SideBySideDiffBuilder.Diff(viewer.OldText ?? string.Empty, viewer.NewText ?? string.Empty, false, false);
        Fill(viewer._oldPane, diff.OldText);
        Fill(viewer._newPane, diff.NewText);
    }

    private static void Fill(StackPanel pane, DiffPaneModel model)
    {
        pane.Children.Clear();
        foreach (var line in model.Lines)
        {
            // Each row here is only the line's text on a coloured background; the DiffPlex.Wpf
            // viewer also shows line numbers beside each line.
            pane.Children.Add(new TextBlock
            {
                Text = line.Text ?? string.Empty,
                Background = line.Type switch
                {
                    ChangeType.Deleted => Brushes.MistyRose,
                    ChangeType.Inserted => Brushes.Honeydew,
                    ChangeType.Modified => Brushes.LightYellow,
                    ChangeType.Imaginary => Brushes.WhiteSmoke,
                    _ => Brushes.Transparent
                }
            });
        }
    }
}
