/*
 * Builds an HttpWebRequest for an absolute URL and the given method without sending it. The
 * request accepts any content type and gzip, asks for no cache, and sends a user-agent holding the
 * OS platform, OS version and device name read at call time.
 */
using System;
using System.Net;
using System.Windows;
using Microsoft.Phone.Info;

namespace ZENDENEX.API.http
{
    public class httpRequest
    {
        public static HttpWebRequest CreateRequest(string method, string url, int timeout)
        {
            OperatingSystem os = Environment.OSVersion;
            string platform = os.Platform.ToString();
            string version = os.Version.ToString();
            string model = DeviceStatus.DeviceName;

            // UriKind.Absolute makes a relative or malformed url throw here, before any header is
            // set.
            var request = (HttpWebRequest)WebRequest.Create(new Uri(url, UriKind.Absolute));
            request.AllowReadStreamBuffering = false;
            request.Method = method;
            request.Accept = "*/*";
            request.Headers["Accept-Encoding"] = "gzip";
            request.Headers["Cache-Control"] = "no-cache";
            request.UserAgent = "Mozilla/5.0 (compatible; MSIE9.0;" + platform + "/" + version + ";" + model + "; Trident/5.0; IEMobile/9.0; Microsoft Corporation)";

            return request;
        }
    }
}
