// Stand-in for the phone toolkit's Microsoft.Phone.Controls.ToggleSwitch: a content control whose IsChecked
// the phone turns over when it taps it; a change raises Checked or Unchecked.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class ToggleSwitch : ContentControl
    {
        private bool? isChecked = false;

        public ToggleSwitch()
        {
            Tap += (s, e) => IsChecked = isChecked != true;
        }

        public event EventHandler<RoutedEventArgs> Checked;

        public event EventHandler<RoutedEventArgs> Unchecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value == isChecked)
                {
                    return;
                }
                isChecked = value;
                EventHandler<RoutedEventArgs> handler = value == true ? Checked : Unchecked;
                if (handler != null)
                {
                    handler(this, new RoutedEventArgs { OriginalSource = this });
                }
            }
        }
    }
}
