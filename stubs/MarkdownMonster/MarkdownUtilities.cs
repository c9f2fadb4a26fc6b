// Stand-in for the host editor's Markdown helpers that the add-in's results depend on.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace MarkdownMonster;

public static class MarkdownUtilities
{
    private static readonly Regex FrontMatter =
        new Regex(@"\A---[ \t]*\r?\n(?:.*?\r?\n)?(?:---|\.\.\.)[ \t]*(?:\r?\n|\z)", RegexOptions.Singleline);

    /// <summary>
    /// Removes a leading YAML block between --- lines, and the blank lines after it.
    /// </summary>
    public static string StripFrontMatter(string markdown)
    {
        var match = FrontMatter.Match(markdown ?? string.Empty);
        return match.Success ? markdown.Substring(match.Length).TrimStart('\r', '\n') : markdown;
    }

    /// <summary>
    /// Breaks each line at spaces so that no line is longer than width, where a word allows.
    /// Existing line breaks stay.
    /// </summary>
    public static string BreakParagraphsAtWidth(string text, int width)
    {
        if (string.IsNullOrEmpty(text) || width < 1)
            return text;

        var lines = new List<string>();
        foreach (var line in text.Split('\n'))
        {
            var current = new StringBuilder();
            var words = line.Split(' ');
            for (var i = 0; i < words.Length; i++)
            {
                if (i > 0 && current.Length > 0 && current.Length + 1 + words[i].Length > width)
                {
                    lines.Add(current.ToString());
                    current.Clear();
                }
                else if (i > 0)
                    current.Append(' ');
                current.Append(words[i]);
            }
            lines.Add(current.ToString());
        }
        return string.Join("\n", lines);
    }
}
