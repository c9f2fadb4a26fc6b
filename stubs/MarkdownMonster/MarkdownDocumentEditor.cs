// Plain stand-in for the host editor's document editor (the host editor is not rebuilt): the
// Markdown text in memory with a selection given in rows and columns.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MarkdownMonster.Helpers;
using MarkdownMonster.Utilities;

namespace MarkdownMonster
{
    /// <summary>
    /// A zero-based row and column in the document.
    /// </summary>
    public class AcePosition
    {
        public int row { get; set; }
        public int column { get; set; }
    }

    public class MarkdownDocumentEditor : INotifyPropertyChanged
    {
        private string _markdown;
        private readonly string _savedMarkdown;

        /// <summary>
        /// Line breaks are kept as \n.
        /// </summary>
        public MarkdownDocumentEditor(string markdown)
        {
            _markdown = _savedMarkdown = (markdown ?? string.Empty).Replace("\r\n", "\n");
            JsEditor = new JsEditorInterop(this);
        }

        public string Markdown
        {
            get => _markdown;
            private set => SetField(ref _markdown, value);
        }

        /// <summary>
        /// Starts as an empty selection at the top of the document.
        /// </summary>
        public SelectionRange Selection { get; private set; } = new SelectionRange();

        public JsEditorInterop JsEditor { get; }

        public Task<string> GetMarkdown() => Task.FromResult(Markdown);

        public Task<string> GetSelection()
        {
            var start = Offset(Selection.StartRow, Selection.StartColumn);
            return Task.FromResult(Markdown.Substring(start, Offset(Selection.EndRow, Selection.EndColumn) - start));
        }

        /// <summary>
        /// The line the cursor (the selection's end) is on.
        /// </summary>
        public Task<string> GetCurrentLine() => Task.FromResult(Lines[Math.Min(Selection.EndRow, Lines.Length - 1)]);

        public Task<SelectionRange> GetSelectionRange() => Task.FromResult(Selection);

        public Task SetSelectionRange(AcePosition start, AcePosition end)
        {
            Selection = new SelectionRange
            {
                StartRow = start.row, StartColumn = start.column,
                EndRow = end.row, EndColumn = end.column
            };
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes text over the selection and leaves the cursor after it.
        /// </summary>
        public Task SetSelectionAndFocus(string text) => Replace(Selection, text);

        /// <summary>
        /// Whether the text differs from what was loaded.
        /// </summary>
        public Task<bool> IsDirty(bool preview = false) => Task.FromResult(Markdown != _savedMarkdown);

        internal Task Replace(SelectionRange range, string text)
        {
            var start = Offset(range.StartRow, range.StartColumn);
            var end = Offset(range.EndRow, range.EndColumn);
            Markdown = Markdown.Substring(0, start) + text + Markdown.Substring(end);

            var before = Markdown.Substring(0, start + (text ?? string.Empty).Length);
            var cursor = new AcePosition { row = before.Count(c => c == '\n'), column = before.Length - before.LastIndexOf('\n') - 1 };
            return SetSelectionRange(cursor, cursor);
        }

        internal string[] Lines => Markdown.Split('\n');

        private int Offset(int row, int column)
        {
            var lines = Lines;
            row = Math.Clamp(row, 0, lines.Length - 1);
            return lines.Take(row).Sum(line => line.Length + 1) + Math.Clamp(column, 0, lines[row].Length);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}

namespace MarkdownMonster.Utilities
{
    public class SelectionRange
    {
        public int StartRow { get; set; }
        public int StartColumn { get; set; }
        public int EndRow { get; set; }
        public int EndColumn { get; set; }
    }
}

namespace MarkdownMonster.Helpers
{
    /// <summary>
    /// The editor's script-side calls.
    /// </summary>
    public class JsEditorInterop
    {
        private readonly MarkdownDocumentEditor _editor;

        public JsEditorInterop(MarkdownDocumentEditor editor)
        {
            _editor = editor;
        }

        public Task<SelectionRange> GetSelectionRange() => _editor.GetSelectionRange();

        public Task ReplaceSelectionRange(SelectionRange range, string text) => _editor.Replace(range, text);

        /// <summary>
        /// Selects a whole line; -1 is the cursor's line.
        /// </summary>
        public Task SelectLine(int row = -1)
        {
            var lines = _editor.Lines;
            row = Math.Clamp(row < 0 ? _editor.Selection.EndRow : row, 0, lines.Length - 1);
            return _editor.SetSelectionRange(new AcePosition { row = row }, new AcePosition { row = row, column = lines[row].Length });
        }
    }
}
