// Stand-in for System.Windows.Media.TranslateTransform: holds its offsets.
namespace System.Windows.Media
{
    public class TranslateTransform : Transform
    {
        public double X { get; set; }

        public double Y { get; set; }
    }
}
