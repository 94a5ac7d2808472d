// Stand-in for System.Windows.MessageBox: modal, as on the phone. Show records what was shown (for the
// phone's screen) and returns the phone's answer: the next one given (PhoneHost's "answer", or a test),
// else OK for a box with only OK and Cancel for one that asks.
namespace System.Windows
{
    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel, Yes, No }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            MessageBoxResult answer = WindowsPhone.Device.TakeAnswer();
            if (answer == MessageBoxResult.None || (button == MessageBoxButton.OK && answer == MessageBoxResult.Cancel))
            {
                answer = button == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;
            }
            WindowsPhone.Device.Show("message box: " + caption + ": " + messageBoxText
                + (button == MessageBoxButton.OK ? " [OK]" : " [OK|Cancel]") + " -> " + answer);
            return answer;
        }
    }
}
