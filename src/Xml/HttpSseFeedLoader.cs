/*
 * Loads a feed by fetching its XML over HTTP with HttpUtil.GetWebData and parsing it with
 * SseXmlSerializer, which uses the injected entity serializer for each item's content.
 */
using System.IO;
using System.Xml;
using Mobile.SSE.Xml;

namespace SimpleSharingExtensions.Xml
{
    public class HttpSseFeedLoader : IRssFeedLoader
    {
        private ISseEntitySerializer entitySerializer;

        public HttpSseFeedLoader(ISseEntitySerializer entitySerializer)
        {
            this.entitySerializer = entitySerializer;
        }

        public RssFeed LoadRssFeedFromLink(string uri)
        {
            // GetWebData throws on failure, so only a fetched body reaches the reader.
            string feedXml = HttpUtil.GetWebData(uri);
            StringReader reader = new StringReader(feedXml);

            RssFeed rssFeed;
            using (XmlTextReader xmlReader = new XmlTextReader(reader))
            {
                // With XmlResolver set to null, the reader does not resolve external entities or
                // DTDs that the fetched document refers to.
                xmlReader.XmlResolver = null;
                SseXmlSerializer serializer = new SseXmlSerializer(entitySerializer);

                rssFeed = serializer.ReadRssFeed(xmlReader);
                xmlReader.Close();
            }

            return rssFeed;
        }
    }
}
