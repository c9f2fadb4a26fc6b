// Working replacement for Westwind.Utilities (not served here): only the members the add-in calls.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Westwind.Utilities;

public static class AsyncUtils
{
    /// <summary>
    /// Lets a task run without awaiting it; a failure is written to the debug output instead of
    /// going unobserved.
    /// </summary>
    public static void FireAndForget(this Task task)
    {
        task?.ContinueWith(t => Debug.WriteLine(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
    }
}

/// <summary>
/// Validation messages; its text lists them one per line.
/// </summary>
public class ValidationErrorCollection : Collection<string>
{
    public override string ToString() => string.Join(Environment.NewLine, this);
}
