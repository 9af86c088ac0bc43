using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using SimpleSharingExtensions;
using SimpleSharingExtensions.Xml;

namespace Mobile.SSE.Xml
{
    public class HttpFeedPublisher
    {
        private string uri;
        private ISseEntitySerializer entitySerializer;

        public HttpFeedPublisher(ISseEntitySerializer entitySerializer)
        {
            this.entitySerializer = entitySerializer;
        }

        public string Uri
        {
            get { return uri; }
            set { uri = value; }
        }

        /// <summary>
        /// Serialises the feed and posts it to Uri; errors are thrown by HttpUtil.
        /// </summary>
        public void Post(RssFeed feed)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.OmitXmlDeclaration = false;

            // A StringWriter is always UTF-16, so the writer emits an encoding="utf-16"
            // declaration whatever settings.Encoding says.
            StringWriter writer = new StringWriter();
            using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
            {
                SseXmlSerializer serializer = new SseXmlSerializer(entitySerializer);
                serializer.WriteRssFeed(feed, xmlWriter);
                xmlWriter.Flush();

                writer.Close();
            }

            string feedAsString = writer.ToString();
            // Changes the declaration, the first "utf-16" in the text, to match the UTF-8 bytes
            // that HttpUtil sends; feed content is left as it is.
            feedAsString = new Regex("utf-16").Replace(feedAsString, "utf-8", 1);
            HttpUtil.PostWebData(uri, feedAsString);
        }
    }

    internal enum HttpRequestType
    {
        POST,
        GET
    }
}
