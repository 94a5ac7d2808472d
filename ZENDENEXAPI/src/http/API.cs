/*
 * Sends an asynchronous HTTP request to Url, either a multipart/form-data POST of the Files items
 * or a plain GET, chosen by IsPost. On the POST path, PostFile stores a fresh boundary in a field
 * and asks for the request stream. Its callback then reads that boundary, assembles the whole body
 * in memory, writes it to the request and asks for the response. Url, IsPost and Files should be
 * set before PostFile is called. ReturnStatusInfo wraps a message in a Zendenex status XML string.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Text;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;

namespace ZENDENEX.API.http
{
    public partial class API
    {
        /// <summary>
        /// Callback shape that takes an XML string; the instance held in _apiDelegate is exposed
        /// through APIDelegateProperty.
        /// </summary>
        public delegate void APIDelegate(string strXML);

        private APIDelegate _apiDelegate;

        public APIDelegate APIDelegateProperty
        {
            get { return _apiDelegate; }
            set { _apiDelegate = value; }
        }

        public int Timeout { get; set; }
        public Encoding Charset = Encoding.UTF8;

        public API()
        {
            // The default is 30 * 1000 = 30000, which is passed to each request that is created.
            Timeout = 30 * 1000;
        }

        public string Url { get; set; }

        public Files Files { get; set; }

        public bool IsPost { get; set; }

        private string header = "--";
        private string lineBreak = "\r\n";
        /// <summary>
        /// Set on each POST call and read later by GetPostFileRequestStreamCallback, so it links
        /// the declared content type to the body.
        /// </summary>
        private string boundary;

        #region 上传图片接口

        public void PostFile()
        {
            HttpWebRequest posthttpRequest;

            if (IsPost)
            {
                posthttpRequest = httpRequest.CreateRequest("POST", Url, Timeout);

                // The content type must be set before the request stream is asked for, and its
                // boundary must match the one used in the body.
                boundary = header + StringFun.GenerateRndNonce();
                posthttpRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                posthttpRequest.BeginGetRequestStream(
                    GetPostFileRequestStreamCallback,
                    posthttpRequest);
            }
            else
            {
                posthttpRequest = httpRequest.CreateRequest("GET", Url, Timeout);
                posthttpRequest.BeginGetResponse(ResponseCallback, posthttpRequest);
            }

          
        }
      


        private void GetPostFileRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            var posthttpRequest = (HttpWebRequest)asynchronousResult.AsyncState;


            var postStream = posthttpRequest.EndGetRequestStream(asynchronousResult);

            var files = this.Files;
            var hdr = boundary;

            using (MemoryStream ms = new MemoryStream())
            {
                // Each delimiter line is "--" plus the boundary, which already starts with "--".
                // For a nonce of "abc", the boundary is "--abc" and the line is "----abc".
                var buffer = Charset.GetBytes(lineBreak + header + hdr + lineBreak);

                if (files != null)
                {
                    var fileHdr = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"" + lineBreak
                        + "Content-Type: {2}" + lineBreak + lineBreak;
                    foreach (var pair in files.FileItems)
                    {
                        // Entries with a null value are skipped. If there are no usable files, the
                        // body holds only the closing delimiter.
                        if (pair.Value != null)
                        {
                            var fileHdrStr = string.Format(fileHdr, pair.Key, pair.Value.FileName, pair.Value.ContentType);
                            var fileHdrData = Charset.GetBytes(fileHdrStr);
                            ms.Write(buffer, 0, buffer.Length);
                            ms.Write(fileHdrData, 0, fileHdrData.Length);
                            pair.Value.WriteTo(ms);
                        }
                    }
                }

                // The closing delimiter adds a trailing "--", for example "----abc--".
                buffer = Charset.GetBytes(lineBreak + header + hdr + header + lineBreak);
                ms.Write(buffer, 0, buffer.Length);

                // The request stream must be closed before the response is requested.
                ms.WriteTo(postStream);
                postStream.Close();

            }


            posthttpRequest.BeginGetResponse(ResponseCallback, posthttpRequest);
            


        }
        #endregion


       

        /// <summary>
        /// 状态信息
        /// </summary>
        private string ReturnStatusInfo(string message)
        {
            // A null or empty message gives an empty string instead of XML.
            if (!string.IsNullOrEmpty(message))
            {
                return "<Zendenex><StatusInfo><Status>0</Status><ReturnCode>" + message
                    + "</ReturnCode><ErrorDetailCode/><Version>2</Version></StatusInfo></Zendenex>";
            }
            else
            {
                return string.Empty;
            }
        }
    }

}
