// Stand-in for the phone toolkit's gestures (Microsoft.Phone.Controls): GestureService holds an element's
// GestureListener, whose pinch and drag events the phone raises when the user pinches or drags it.
using System;
using System.Windows;

namespace Microsoft.Phone.Controls
{
    public static class GestureService
    {
        public static void SetGestureListener(DependencyObject obj, GestureListener value)
        {
            obj.Attached["GestureService.GestureListener"] = value;
        }

        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            return (GestureListener)obj.GetAttached("GestureService.GestureListener", null);
        }
    }

    public class GestureListener
    {
        public event EventHandler<PinchStartedGestureEventArgs> PinchStarted;

        public event EventHandler<PinchGestureEventArgs> PinchDelta;

        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
    }

    public class PinchStartedGestureEventArgs : EventArgs
    {
    }

    public class PinchGestureEventArgs : EventArgs
    {
        public double DistanceRatio { get; internal set; }
    }

    public class DragDeltaGestureEventArgs : EventArgs
    {
        public double HorizontalChange { get; internal set; }

        public double VerticalChange { get; internal set; }
    }
}
