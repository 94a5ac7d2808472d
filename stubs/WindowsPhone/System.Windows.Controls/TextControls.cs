// Stand-in for Silverlight's text and button controls (System.Windows.Controls, .Primitives,
// System.Windows.Documents): TextBlock, TextBox, PasswordBox, RichTextBox with its paragraphs,
// ButtonBase/Button (Click), ProgressBar. Each holds its values and shows its text on the phone's screen.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class TextBlock : FrameworkElement
    {
        public TextBlock()
        {
            Text = string.Empty;
        }

        public string Text { get; set; }

        public double FontSize { get; set; }

        public FontWeight FontWeight { get; set; }

        public Brush Foreground { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public TextAlignment TextAlignment { get; set; }

        internal override string ScreenText()
        {
            return Text;
        }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        private string text = string.Empty;

        public string Text
        {
            get { return text; }
            set
            {
                // TextChanged follows every set here, even of the same text, unlike Silverlight,
                // whose dependency property raises it only when the text actually changes.
                text = value ?? string.Empty;
                if (TextChanged != null)
                {
                    TextChanged(this, new TextChangedEventArgs { OriginalSource = this });
                }
            }
        }

        public bool AcceptsReturn { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }

        public event TextChangedEventHandler TextChanged;

        internal override string ScreenText()
        {
            return "[" + text + "]";
        }
    }

    public class PasswordBox : Control
    {
        private string password = string.Empty;

        public string Password
        {
            get { return password; }
            set
            {
                // PasswordChanged follows every set here, even of the same password, unlike
                // Silverlight, which raises it only when the password changes.
                password = value ?? string.Empty;
                if (PasswordChanged != null)
                {
                    PasswordChanged(this, new RoutedEventArgs { OriginalSource = this });
                }
            }
        }

        public event RoutedEventHandler PasswordChanged;

        internal override string ScreenText()
        {
            return "[" + new string('*', password.Length) + "]";
        }
    }

    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }

    public class Button : ButtonBase
    {
    }

    public class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get; set; }
    }

    public class RichTextBox : Control
    {
        private readonly BlockCollection blocks = new BlockCollection();

        public BlockCollection Blocks
        {
            get { return blocks; }
        }

        public bool IsReadOnly { get; set; }

        public TextWrapping TextWrapping { get; set; }

        internal override string ScreenText()
        {
            StringBuilder text = new StringBuilder();
            foreach (Block block in blocks)
            {
                Paragraph paragraph = block as Paragraph;
                if (paragraph == null)
                {
                    continue;
                }
                foreach (Inline inline in paragraph.Inlines)
                {
                    Run run = inline as Run;
                    text.Append(run != null ? run.Text : inline is LineBreak ? "\n" : string.Empty);
                }
            }
            return text.ToString();
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>The phone presses the button.</summary>
        internal void RaiseClick()
        {
            if (Click != null && IsEnabled)
            {
                Click(this, new RoutedEventArgs { OriginalSource = this });
            }
        }
    }

    /// <summary>
    /// Minimum, Maximum and Value are plain values here and Value is never coerced between Minimum
    /// and Maximum, unlike Silverlight's RangeBase, which keeps Value within that range.
    /// </summary>
    public class RangeBase : Control
    {
        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double Value { get; set; }
    }
}

namespace System.Windows.Documents
{
    public class TextElement : DependencyObject
    {
        public double FontSize { get; set; }

        public Brush Foreground { get; set; }
    }

    public abstract class Block : TextElement
    {
    }

    public abstract class Inline : TextElement
    {
    }

    public class Run : Inline
    {
        public string Text { get; set; }
    }

    public class LineBreak : Inline
    {
    }

    public class BlockCollection : Collection<Block>
    {
    }

    public class InlineCollection : Collection<Inline>
    {
    }

    public class Paragraph : Block
    {
        private readonly InlineCollection inlines = new InlineCollection();

        public InlineCollection Inlines
        {
            get { return inlines; }
        }
    }
}
