// Plain stand-ins for the host editor's window helpers (the host editor is not rebuilt).
using System;
using System.Windows.Controls;
using FontAwesome6;
using FontAwesome6.Fonts;

namespace MarkdownMonster.Windows
{
    /// <summary>
    /// Writes a window's status text and icon. A message stays until the next one; the timeouts
    /// are accepted and not used.
    /// </summary>
    public class StatusBarHelper
    {
        private readonly TextBlock _statusText;
        private readonly ImageAwesome _statusIcon;

        public StatusBarHelper(TextBlock statusText, ImageAwesome statusIcon)
        {
            _statusText = statusText;
            _statusIcon = statusIcon;
        }

        public void ShowStatus(string message = null, int timeout = 0) => Show(message ?? "Ready", FontAwesomeIcon.None);

        public void ShowStatusProgress(string message) => Show(message, FontAwesomeIcon.Spinner);

        public void ShowStatusError(string message, int timeout = 0) => Show(message, FontAwesomeIcon.TriangleExclamation);

        public void ShowStatusSuccess(string message, int timeout = 0) => Show(message, FontAwesomeIcon.CircleCheck);

        private void Show(string message, FontAwesomeIcon icon)
        {
            _statusText.Text = message;
            _statusIcon.Icon = icon;
        }
    }

    /// <summary>
    /// Saved window placement; the stand-in keeps none.
    /// </summary>
    public class WindowPosition
    {
    }
}

namespace MarkdownMonster.Annotations
{
    /// <summary>
    /// Marks a method that raises PropertyChanged.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
