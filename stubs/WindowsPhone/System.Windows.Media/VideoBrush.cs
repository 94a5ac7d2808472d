// Stand-in for System.Windows.Media.VideoBrush: holds the source it paints (the camera, set through
// Microsoft.Devices.CameraVideoBrushExtensions.SetSource) and its RelativeTransform; nothing is drawn.
namespace System.Windows.Media
{
    public class VideoBrush : Brush
    {
        public Transform RelativeTransform { get; set; }

        /// <summary>What the brush paints: the camera set with SetSource.</summary>
        public object Source { get; internal set; }
    }
}
