// Stand-in for the FontAwesome6 icon library (not served here): a text glyph in place of the icon font.
using System.Windows.Controls;

namespace FontAwesome6
{
    /// <summary>
    /// The icons the status bars show.
    /// </summary>
    public enum FontAwesomeIcon
    {
        None,
        Spinner,
        CircleCheck,
        TriangleExclamation
    }
}

namespace FontAwesome6.Fonts
{
    /// <summary>
    /// Shows the chosen icon as a plain character.
    /// </summary>
    public class ImageAwesome : TextBlock
    {
        private FontAwesomeIcon _icon;

        public FontAwesomeIcon Icon
        {
            get => _icon;
            set
            {
                _icon = value;
                Text = value switch
                {
                    FontAwesomeIcon.Spinner => "\u231B",
                    FontAwesomeIcon.CircleCheck => "\u2714",
                    FontAwesomeIcon.TriangleExclamation => "\u26A0",
                    _ => string.Empty
                };
            }
        }
    }
}
