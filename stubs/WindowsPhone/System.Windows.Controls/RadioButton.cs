// Stand-in for System.Windows.Controls.RadioButton: a button that the phone checks when it presses it,
// unchecking the other radio buttons of the same GroupName beside it (in the same parent).
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    public class RadioButton : ButtonBase
    {
        private bool? isChecked = false;

        public RadioButton()
        {
            Click += (s, e) => IsChecked = true;
        }

        public string GroupName { get; set; }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                Panel parent = Parent as Panel;
                if (value == true && parent != null)
                {
                    foreach (UIElement child in parent.Children)
                    {
                        RadioButton other = child as RadioButton;
                        if (other != null && other != this && other.GroupName == GroupName)
                        {
                            other.isChecked = false;
                        }
                    }
                }
            }
        }
    }
}
