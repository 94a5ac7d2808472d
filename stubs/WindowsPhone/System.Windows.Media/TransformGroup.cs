// Stand-in for System.Windows.Media.TransformGroup: holds its transforms.
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    /// <summary>
    /// Children are only kept here; unlike Silverlight's TransformGroup, nothing combines them into
    /// a Value matrix.
    /// </summary>
    public class TransformGroup : Transform
    {
        private readonly Collection<Transform> children = new Collection<Transform>();

        public Collection<Transform> Children
        {
            get { return children; }
        }
    }
}
