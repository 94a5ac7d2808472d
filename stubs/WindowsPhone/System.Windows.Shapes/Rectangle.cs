// Stand-in for System.Windows.Shapes.Shape and Rectangle: a shape holds the brush that fills it; nothing is drawn.
using System.Windows.Media;

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
    }

    public class Rectangle : Shape
    {
    }
}
