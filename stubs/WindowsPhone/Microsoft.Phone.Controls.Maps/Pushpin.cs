// Stand-in for Microsoft.Phone.Controls.Maps.Pushpin: a pin on the map, content shown at its location.
using System.Device.Location;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls.Maps
{
    public class Pushpin : ContentControl
    {
        public GeoCoordinate Location { get; set; }
    }
}
