// Stand-in for the mouse and manipulation event arguments of System.Windows.Input. The phone's screen raises
// none of these; they hold values only.
namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
        public Point GetPosition(UIElement relativeTo)
        {
            // Always (0, 0) whatever element is given, unlike Silverlight, which gives the
            // pointer's position relative to that element.
            return new Point();
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class ManipulationDelta
    {
        public Point Scale { get; set; }

        public Point Translation { get; set; }
    }

    public class ManipulationVelocities
    {
        public Point ExpansionVelocity { get; set; }
    }

    public class ManipulationStartedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }

        public void Complete()
        {
        }
    }

    public class ManipulationDeltaEventArgs : RoutedEventArgs
    {
        public ManipulationDelta DeltaManipulation { get; set; }

        public bool Handled { get; set; }

        public void Complete()
        {
        }
    }

    public class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public ManipulationVelocities FinalVelocities { get; set; }

        public bool Handled { get; set; }
    }
}
