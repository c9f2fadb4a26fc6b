/*
 * Holds one image's url plus an optional revised prompt text.
 */
using MarkdownMonster;
using MarkdownMonster.AddIns;
using MarkdownMonster.Windows;
using Newtonsoft.Json;
using Westwind.Utilities;

namespace OpenAiAddin.AiImages;

public class ImageUrls
{
    public string url { get; set; }
    /// <summary>
    /// Nullable, so callers must handle a missing revision.
    /// </summary>
    public string? revised_prompt { get; set; }
}
