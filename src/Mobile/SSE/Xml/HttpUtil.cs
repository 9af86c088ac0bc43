using System;
using System.Text;
using System.IO;
using System.Net;

namespace Mobile.SSE.Xml
{
    /// <summary>
    /// Any failure, an error status included, is written to the console and thrown on to the
    /// caller.
    /// </summary>
    public static class HttpUtil
    {
        private static readonly ASCIIEncoding encoder = new ASCIIEncoding();

        public static string PostWebData(string uri, string postData)
        {
            return MakeWebRequest(uri, postData);
        }

        public static string GetWebData(string uri)
        {
            return MakeWebRequest(uri, "");
        }

        /// <summary>
        /// An empty postData selects GET; any other value is sent as a UTF-8 POST body.
        /// </summary>
        public static string MakeWebRequest(string uri, string postData)
        {
            string response = "";
            try
            {
                HttpWebRequest wr = (HttpWebRequest) WebRequest.Create(uri);
                if ("" == postData)
                    wr.Method = "GET";
                else
                    wr.Method = "POST";

                wr.UserAgent = @"Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 2.0.50727)";
                wr.AllowAutoRedirect = true;

                if ("POST" == wr.Method)
                {
                    // convert Post data to a byte array.
                    byte[] data = Encoding.UTF8.GetBytes(postData);

                    // Set POST data request length
                    wr.ContentLength = data.Length;

                    // Write Post byte[] data to the HttpWebRequest
                    Stream dataStream = wr.GetRequestStream();
                    // ContentLength must equal the byte count, not the character count, because
                    // UTF-8 can use several bytes per character.
                    dataStream.Write(data, 0, data.Length);
                    dataStream.Close();
                }

                // Get the respnose from WebRequest
                HttpWebResponse httpResponse = (HttpWebResponse) wr.GetResponse();
                Stream postResponse = httpResponse.GetResponseStream();
                // The reader is never disposed; only the underlying stream is closed.
                response = new StreamReader(postResponse).ReadToEnd();
                postResponse.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
            return response;
        }
    }
}
