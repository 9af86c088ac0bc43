using System;
using System.IO;
using System.Xml;
namespace SimpleSharingExtensions.Xml
{	
	/// <summary>
	/// Implementation of the IRssFeedLoader that's used to load rss file from a file
	/// </summary>
	public class FileSseFeedLoader : IRssFeedLoader
	{
        ISseEntitySerializer entitySerializer;
        /// <summary>
        /// Typical constructor for FileSseFeedLoader specifying the Type of Serializer to utilize 
        /// to parse the rss feeds being pulled from the file
        /// </summary>
        /// <param name="entitySerializer">The type of serializer to utilize when loading feeds</param>
        public FileSseFeedLoader(ISseEntitySerializer entitySerializer)
        {
            this.entitySerializer = entitySerializer;
		}

		/// <summary>
        /// Read an RSS feed from a file
        /// </summary>
        /// <param name="filePath">full path name of file containing rss feed</param>
        /// <returns>An RSS feed as defined in the RSS document see <seealso cref="RssFeed"/></returns>
        public RssFeed Read(string filePath)
		{
			// The reader and stream are closed whether parsing succeeds or throws.
			using (FileStream fileStream = new FileStream(filePath,FileMode.Open,FileAccess.Read))
			using (XmlTextReader reader = new XmlTextReader(fileStream))
			{
				// With the resolver set to null, external entities and DTDs named by the feed file are
				// not fetched.
				reader.XmlResolver = null;
				SseXmlSerializer serializer= new SseXmlSerializer(entitySerializer);
				return serializer.ReadRssFeed(reader);
			}
		}

        /// <summary>
        /// Load RSS feed from a link that contains the file path
        /// </summary>
        /// <param name="link">full path name of file containing rss feed</param>
        /// <returns>An RSS feed as defined in the RSS document see <seealso cref="RssFeed"/></returns>
        public RssFeed LoadRssFeedFromLink(string link)
		{
			// Here a link is only a local file path, so it is read straight from disk.
			return Read(link);
		}

	}
}
