// Stand-in for the phone toolkit's PerformanceProgressBar (Microsoft.Phone.Controls): a progress bar.
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class PerformanceProgressBar : ProgressBar
    {
    }
}
