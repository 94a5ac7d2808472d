// Stand-in for System.Windows.Input.KeyEventArgs and Key: the arguments of UIElement.KeyUp. The phone
// raises no key events here.
namespace System.Windows.Input
{
    public enum Key
    {
        None,
        Enter,
        Escape
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}
