// Stand-in for System.Windows.Media.Animation: Storyboard with its children and target attached properties, and
// DoubleAnimation. Values are held; nothing is animated (Begin does nothing).
using System.Collections.Generic;

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
    }

    public class Storyboard : Timeline
    {
        private readonly List<Timeline> children = new List<Timeline>();

        public List<Timeline> Children
        {
            get { return children; }
        }

        public void Begin()
        {
        }

        public static void SetTargetName(Timeline element, string name)
        {
            element.Attached["Storyboard.TargetName"] = name;
        }

        public static void SetTargetProperty(Timeline element, string path)
        {
            element.Attached["Storyboard.TargetProperty"] = path;
        }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }

        public double? To { get; set; }
    }
}
