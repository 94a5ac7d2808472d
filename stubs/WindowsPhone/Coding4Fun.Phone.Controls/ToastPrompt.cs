// Stand-in for Coding4Fun's ToastPrompt (Coding4Fun.Phone.Controls): Show hands the toast to the phone,
// whose screen prints it.
namespace Coding4Fun.Phone.Controls
{
    public class ToastPrompt
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public void Show()
        {
            WindowsPhone.Device.Show("toast: " + Title + ": " + Message);
        }
    }
}
