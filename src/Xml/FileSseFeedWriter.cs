using System.IO;
using System.Text;
using System.Xml;


namespace SimpleSharingExtensions.Xml
{	
	/// <summary>
	/// Writes an RSS feed to a file.
	/// </summary>
	public class FileSseFeedWriter
	{
		private string filePath;
        ISseEntitySerializer entitySerializer;

        /// <summary>
        /// With no entity serializer, Write fails as soon as it reaches the first entity namespace
        /// or item.
        /// </summary>
        public FileSseFeedWriter()
        {
        }

        public FileSseFeedWriter(ISseEntitySerializer entitySerializer)
        {
            this.entitySerializer = entitySerializer;
		}

		#region Accessors 
		public string FilePath
		{
			get { return filePath; }
			set { filePath = value; }
		}
		#endregion


		/// <summary>
		/// Take the RSS feed and write it to file
		/// </summary>
		public void Write(RssFeed feed)
		{
			// FileMode.Create truncates an existing file, so a failed write leaves a partial feed
			// behind.
			// The stream is closed whether writing succeeds or throws.
			using (FileStream fileStream = new FileStream(filePath,FileMode.Create,FileAccess.Write))
			{
				XmlTextWriter textWriter = new XmlTextWriter(fileStream,Encoding.UTF8);
				SseXmlSerializer serializer = new SseXmlSerializer(entitySerializer);
				serializer.WriteRssFeed(feed, textWriter);
				textWriter.Flush();
			}

		}

	}
}
