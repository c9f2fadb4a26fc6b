// Does the host editor's part for the add-in: opens a Markdown file in the host stand-in's main
// window, creates and starts the add-in, runs one of its menu entries, and prints the document
// when the windows are closed.
//   Example <file.md> "<menu entry>" [first-last]   (optional 1-based range of lines to select)
using System;
using System.IO;
using System.Linq;
using System.Windows;
using MarkdownMonster;

namespace Example;

public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        var lines = File.ReadAllLines(args[0]);
        var editor = new MarkdownDocumentEditor(string.Join("\n", lines));
        if (args.Length > 2)
        {
            var range = args[2].Split('-').Select(int.Parse).ToArray();
            var last = range[^1] - 1;
            editor.SetSelectionRange(new AcePosition { row = range[0] - 1 },
                                     new AcePosition { row = last, column = lines[last].Length });
        }

        var app = new Application();
        var window = new MainWindow(editor);
        mmApp.Model = new AppModel { ActiveEditor = editor, Window = window };

        var addin = new OpenAiAddin.OpenAiAddin();
        addin.OnApplicationStart();
        window.Loaded += async (_, _) => await addin.MenuItems.First(item => item.Caption == args[1]).Execute();

        app.Run(window);
        Console.WriteLine(editor.Markdown);
    }
}
