/*
 * Declares two paste choices: append, or replace the current selection.
 */
using System.Runtime.CompilerServices;

namespace OpenAiAddin
{
    public enum PasteAction
    {
        Append,
        ReplaceSelection
    }
}
