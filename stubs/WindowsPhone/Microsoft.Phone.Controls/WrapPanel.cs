// Stand-in for the phone toolkit's Microsoft.Phone.Controls.WrapPanel: a panel that holds its children;
// nothing is wrapped or measured.
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class WrapPanel : Panel
    {
    }
}
