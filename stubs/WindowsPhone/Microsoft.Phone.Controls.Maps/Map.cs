// Stand-in for Microsoft.Phone.Controls.Maps.Map (the phone's map control, a renderer): it holds its
// children (the pins) and its centre and zoom level; nothing is drawn. The phone's screen shows the centre.
using System.Collections.Generic;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls.Maps
{
    public class Map : Control
    {
        private readonly UIElementCollection children;

        public Map()
        {
            children = new UIElementCollection(this);
        }

        public UIElementCollection Children
        {
            get { return children; }
        }

        public GeoCoordinate Center { get; set; }

        public double ZoomLevel { get; set; }

        internal override IEnumerable<UIElement> ChildElements()
        {
            return new List<UIElement>(children);
        }

        internal override string ScreenText()
        {
            return Center == null ? null : "center " + Center;
        }
    }
}
