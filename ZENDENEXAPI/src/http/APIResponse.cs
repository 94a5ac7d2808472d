using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows;

namespace ZENDENEX.API.http
{
    /// <summary>
    /// The reply half of API: reads the reply and hands its text to APIDelegateProperty on the UI
    /// thread.
    /// </summary>
    public partial class API
    {
        /// <summary>
        /// 发送请求: a GET of url, as PostFile sends it when IsPost is false.
        /// </summary>
        public void SendRequest(string url)
        {
            Url = url;
            IsPost = false;
            PostFile();
        }

        #region 接收返回数据
        /// <summary>
        /// Reads the reply, unzipping it when it says it is gzip, and decodes it with Charset. A
        /// failed request gives the error reply of ReturnStatusInfo instead. The delegate is read
        /// on the UI thread, so one set after PostFile still gets the reply.
        /// </summary>
        private void ResponseCallback(IAsyncResult asynchronousResult)
        {
            var request = (HttpWebRequest)asynchronousResult.AsyncState;
            string strXML;
            try
            {
                using (var response = (HttpWebResponse)request.EndGetResponse(asynchronousResult))
                {
                    Stream stream = response.GetResponseStream();
                    string encoding = response.Headers["Content-Encoding"];
                    if (encoding != null && encoding.ToLower().Contains("gzip"))
                    {
                        stream = new GZipStream(stream, CompressionMode.Decompress);
                    }
                    using (var reader = new StreamReader(stream, Charset))
                    {
                        strXML = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                strXML = ReturnStatusInfo(e.Message);
            }

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (_apiDelegate != null)
                {
                    _apiDelegate(strXML);
                }
            });
        }
        #endregion
    }
}
