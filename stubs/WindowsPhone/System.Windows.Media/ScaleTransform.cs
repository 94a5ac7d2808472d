// Stand-in for System.Windows.Media.ScaleTransform: holds its scale.
namespace System.Windows.Media
{
    public class ScaleTransform : Transform
    {
        public ScaleTransform()
        {
            ScaleX = 1;
            ScaleY = 1;
        }

        public double ScaleX { get; set; }

        public double ScaleY { get; set; }
    }
}
