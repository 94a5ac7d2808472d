// Stand-in for System.Windows.Media.PlaneProjection: holds its values; nothing is projected.
namespace System.Windows.Media
{
    public class PlaneProjection : Projection
    {
        public double CenterOfRotationX { get; set; }

        public double RotationY { get; set; }
    }
}
