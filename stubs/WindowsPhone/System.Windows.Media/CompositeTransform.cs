// Stand-in for System.Windows.Media.CompositeTransform: holds its scale, rotation and translation.
namespace System.Windows.Media
{
    public class CompositeTransform : Transform
    {
        public CompositeTransform()
        {
            ScaleX = 1;
            ScaleY = 1;
        }

        public double CenterX { get; set; }

        public double CenterY { get; set; }

        public double ScaleX { get; set; }

        public double ScaleY { get; set; }

        public double Rotation { get; set; }

        public double TranslateX { get; set; }

        public double TranslateY { get; set; }
    }
}
