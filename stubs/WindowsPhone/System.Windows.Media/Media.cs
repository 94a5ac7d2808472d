// Stand-in for System.Windows.Media's brushes, colours, fonts and the bases of transforms and
// projections: values only, nothing is drawn.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }

        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }

        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }

        public static Color LightGray { get { return Color.FromArgb(255, 211, 211, 211); } }

        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }

        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }

        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
    }

    public abstract class Brush : DependencyObject
    {
        /// <summary>
        /// Starts at 0 in this stub, unlike Silverlight's Brush, whose Opacity defaults to 1, fully
        /// opaque.
        /// </summary>
        public double Opacity { get; set; }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }
    }

    public abstract class GeneralTransform : DependencyObject
    {
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public abstract class Projection : DependencyObject
    {
    }
}
