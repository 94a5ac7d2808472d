// Stand-in for the called members of WP7CordovaClassLib (the Cordova runtime for Windows Phone): the helpers a
// Cordova page host creates and the command a page sends through ScriptNotify ("Service/Action/CallbackId/Args").
// No plugin is present, so commands are parsed and then dropped; DOM storage and orientation commands are
// accepted and ignored.
using Microsoft.Phone.Controls;

namespace WP7CordovaClassLib
{
    public class BrowserMouseHelper
    {
    }

    public class DOMStorageHelper
    {
        public DOMStorageHelper(WebBrowser browser)
        {
        }

        public void HandleStorageCommand(string commandStr)
        {
        }
    }
}

namespace WP7CordovaClassLib.Cordova
{
    public class CordovaCommandCall
    {
        public string Service { get; set; }

        public string Action { get; set; }

        public string CallbackId { get; set; }

        public string Args { get; set; }

        /// <summary>"Service/Action/CallbackId/Args"; null when it has fewer than three parts.</summary>
        public static CordovaCommandCall Parse(string commandStr)
        {
            string[] split = commandStr == null ? new string[0] : commandStr.Split(new[] { '/' }, 4);
            if (split.Length < 3)
            {
                return null;
            }
            return new CordovaCommandCall { Service = split[0], Action = split[1], CallbackId = split[2], Args = split.Length > 3 ? split[3] : null };
        }
    }

    public class NativeExecution
    {
        public NativeExecution(ref WebBrowser browser)
        {
        }

        public void ProcessCommand(CordovaCommandCall commandCallParams)
        {
        }
    }

    public class OrientationHelper
    {
        public OrientationHelper(WebBrowser browser, PhoneApplicationPage page)
        {
        }

        public void HandleCommand(string commandStr)
        {
        }
    }
}
