// Plain stand-in for the host editor's application object (the host editor is not rebuilt).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using Westwind.AI.Configuration;

namespace MarkdownMonster;

public static class mmApp
{
    public static AppModel Model { get; set; }

    public static ApplicationConfiguration Configuration { get; } = new ApplicationConfiguration();

    /// <summary>
    /// The connection the user last picked in an AI window.
    /// </summary>
    public static OpenAiConnection OpenAiConnection { get; set; }

    public static class Constants
    {
        public const int LongStatusbarTimeout = 8000;
    }

    /// <summary>
    /// The stand-in has no themes, so windows keep their own look.
    /// </summary>
    public static void SetThemeWindowOverride(Window window)
    {
    }

    // AES with a key bound to this user on this machine; the random IV leads the result.
    private static byte[] Key => SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName));

    public static string EncryptString(string value)
    {
        if (string.IsNullOrEmpty(value)) return value;
        using var aes = Aes.Create();
        aes.Key = Key;
        var data = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
        return Convert.ToBase64String(aes.IV.Concat(data).ToArray());
    }

    public static string DecryptString(string value)
    {
        if (string.IsNullOrEmpty(value)) return value;
        var bytes = Convert.FromBase64String(value);
        using var aes = Aes.Create();
        aes.Key = Key;
        return Encoding.UTF8.GetString(aes.DecryptCbc(bytes[16..], bytes[..16]));
    }
}

public class ApplicationConfiguration
{
    /// <summary>
    /// Where add-ins keep their settings: HostEditor in the user's application data folder.
    /// </summary>
    public string CommonFolder { get; set; } =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "HostEditor");

    public EditorConfiguration Editor { get; } = new EditorConfiguration();
}

public class EditorConfiguration
{
    public string Font { get; set; } = "Consolas";
    public double FontSize { get; set; } = 14;
}

/// <summary>
/// The open document and the main window.
/// </summary>
public class AppModel
{
    public MarkdownDocumentEditor ActiveEditor { get; set; }
    public MainWindow Window { get; set; }
}

public static class ClipboardHelper
{
    public static void SetText(string text) => Clipboard.SetText(text ?? string.Empty);
}
