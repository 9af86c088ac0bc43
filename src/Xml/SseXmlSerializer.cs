using System;
using System.IO;
using System.Xml;


namespace SimpleSharingExtensions.Xml
{	
	/// <summary>
	/// Helper class to serialize the Rss Sse feed stuff into an rss feed
	/// </summary>
	public class SseXmlSerializer
	{
        ISseEntitySerializer entitySerializer;

        public SseXmlSerializer(ISseEntitySerializer entitySerializer)
        {
            this.entitySerializer = entitySerializer;
		}

		/// <summary>
		/// Writes an item to our rss feed
		/// </summary>
		/// <param name="writer">Place to write out xml</param>
		/// <param name="item">item to write out</param>
        private void WriteRssItem(XmlWriter writer, RssItem item)
		{
			writer.WriteStartElement("item");
			WriteSync(item.Sync,writer);
			// Title and description are taken from the entity XML on every write, so each item is
			// parsed up to three times here.
			writer.WriteElementString("title",entitySerializer.RssItemTitle(item.EntityXml));
			writer.WriteElementString("description",entitySerializer.RssItemDescription(item.EntityXml));

			// only write entity out if object is not marked as deleted
			if(!item.Sync.Deleted) 
			{
                entitySerializer.WriteEntityXml(item.EntityXml, writer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes out an entire feed to xml to the writer
		/// </summary>
		/// <param name="feed">This is the object that we want to write out an Xml data</param>
		/// <param name="writer">This is the object we use to write out the xml</param>
		public void WriteRssFeed(RssFeed feed, XmlWriter writer)
		{

			writer.WriteStartElement("rss");
			writer.WriteAttributeString("version","2.0");
			// The sx prefix is declared on the root so every later sx element can use it without
			// repeating the namespace.
			writer.WriteAttributeString("xmlns","sx",null,Constants.SXNAMESPACE);
            writer.WriteAttributeString("xmlns", entitySerializer.NamespacePrefix, null, entitySerializer.Namespace);

			// start channel 
			writer.WriteStartElement("channel");
				// start sharing element
				writer.WriteStartElement("sx","sharing",Constants.SXNAMESPACE);
				// Until and since are written with ToString, while the reader parses them with
				// W3CDateTime.Parse; both must use the same format for a written file to read
				// back.
				writer.WriteAttributeString("until",feed.SxSharing.Until.ToString());
				writer.WriteAttributeString("since",feed.SxSharing.Since.ToString());
				writer.WriteAttributeString("window",XmlConvert.ToString(feed.SxSharing.Window));
				writer.WriteAttributeString("version",feed.SxSharing.SseVersion);
				foreach(SxRelated related in feed.SxSharing.SxRelated)
				{
					writer.WriteStartElement("sx","related",Constants.SXNAMESPACE);
					writer.WriteAttributeString("link",related.Link);
					writer.WriteAttributeString("type",related.RelatedLinkType.ToString().ToLowerInvariant());
					writer.WriteAttributeString("title",related.Title);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();

				writer.WriteElementString("title",feed.Title);
				writer.WriteElementString("description",feed.Description);
				writer.WriteElementString("link",feed.Link);
				// Each item's conflicts are written nested inside its sx:sync element, so
				// conflicting copies travel with the feed.
				foreach(RssItem item in feed.Items)
				{
					WriteRssItem(writer,item);
				}
			writer.WriteEndElement();
		
			writer.WriteEndElement();
		}

		/// <summary>
		/// Write out the SxSync element
		/// </summary>
		/// <param name="sxSync">Reference to our sync element that we need to write out</param>
		/// <param name="writer">Where we will write our XML to </param>
		private void WriteSync(SxSync sxSync,XmlWriter writer)
		{
			writer.WriteStartElement("sx","sync",Constants.SXNAMESPACE);
			writer.WriteAttributeString("id",sxSync.Id);
			writer.WriteAttributeString("version",XmlConvert.ToString(sxSync.Version));
			writer.WriteAttributeString("deleted",XmlConvert.ToString(sxSync.Deleted));
			writer.WriteAttributeString("noconflicts",XmlConvert.ToString(sxSync.NoConflicts));

			writer.WriteStartElement("sx","history",Constants.SXNAMESPACE);
			writer.WriteAttributeString("when",sxSync.SxHistory.When.ToString());
			writer.WriteAttributeString("by",sxSync.SxHistory.By);
			// The update list is written in stored order; DetectConflict relies on index 0 being
			// the newest update before the current one.
			sxSync.SxHistory.Updates.ForEach(delegate(SxUpdate update)
			{
				writer.WriteStartElement("sx","update",Constants.SXNAMESPACE);
				writer.WriteAttributeString("when",update.When.ToString());
				writer.WriteAttributeString("by",update.By);
				writer.WriteEndElement();
				});
			
			writer.WriteEndElement();

			WriteConflictList(sxSync.Conflicts,"conflicts",writer);
			WriteConflictList(sxSync.ResolvedConflicts,"resolvedconflicts",writer);

			writer.WriteEndElement();
		}

		private void WriteConflictList(ConflictList list, string elementName, XmlWriter writer)
		{
			// Empty lists are left out entirely, and the reader simply leaves such a list empty.
			if(list.Count>0)
			{
				writer.WriteStartElement("sx",elementName,Constants.SXNAMESPACE);
				foreach(RssItem rssItem in list)
				{
					WriteRssItem(writer,rssItem);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Returns an Sync element from a string
		/// </summary>
		public SxSync StringToSxSync(string sxSyncXml)
		{
			// The resolver is turned off so parsing the string does not fetch external resources.
			using(XmlTextReader reader = new XmlTextReader(new StringReader(sxSyncXml)))
			{
				reader.XmlResolver = null;
				SxSync sxSync = ReadSxSync(reader); 
				return sxSync;
			}
		}


		/// <summary>
		/// Returns the xml text of an SxSync element
		/// </summary>
		/// <param name="sxSync">Reference to our sync element that we need to write out</param>
		public string SxSyncToString(SxSync sxSync)
		{
			using(StringWriter writer = new StringWriter())
			{
				using(XmlTextWriter xmlTextWriter=new XmlTextWriter(writer)) 
				{
					WriteSync(sxSync, xmlTextWriter);
					xmlTextWriter.Flush();
					return writer.ToString();
				}
			}
		}

		/// <summary>
		/// Read an SxSync element 
		/// </summary>
		/// <returns>Returns the SxSync element read from the xml feed</returns>
        private SxSync ReadSxSync(XmlReader reader)
		{
			SxSync sxSync = new SxSync();
			// The reader is read to its end, so callers pass a subtree; on the full document, any
			// later sync element would overwrite these values.
			while(reader.Read())
			{
				if("sync"==reader.LocalName  &&
					reader.NodeType==XmlNodeType.Element &&
					Constants.SXNAMESPACE==reader.NamespaceURI)		//Sync
                {
                    // MoveToAttribute leaves the reader where it was when the attribute is
                    // missing, so Value is then the element's own value and parsing is likely to
                    // throw.
                    reader.MoveToAttribute("id");
                    sxSync.Id=reader.Value;
                    reader.MoveToAttribute("version");
                    sxSync.Version=XmlConvert.ToInt32(reader.Value);
                    reader.MoveToAttribute("deleted");
                    sxSync.Deleted=XmlConvert.ToBoolean(reader.Value);
                    reader.MoveToAttribute("noconflicts");
                    sxSync.NoConflicts=XmlConvert.ToBoolean(reader.Value);
				}
				else if("history"==reader.LocalName  &&
					reader.NodeType==XmlNodeType.Element &&
					Constants.SXNAMESPACE==reader.NamespaceURI)
				{
					reader.MoveToAttribute("when");
					sxSync.SxHistory.When=W3CDateTime.Parse(reader.Value);
					reader.MoveToAttribute("by");
					sxSync.SxHistory.By=reader.Value;
				}
				else if("update"==reader.LocalName  &&
					reader.NodeType==XmlNodeType.Element &&
					Constants.SXNAMESPACE==reader.NamespaceURI)
				{
					SxUpdate update=new SxUpdate();
					reader.MoveToAttribute("when");
					update.When=W3CDateTime.Parse(reader.Value);
					reader.MoveToAttribute("by");
					update.By=reader.Value;
					sxSync.SxHistory.Updates.Add(update);
				}
				else if("conflicts"==reader.LocalName  &&
					reader.NodeType==XmlNodeType.Element &&
					Constants.SXNAMESPACE==reader.NamespaceURI)
				{
					// Conflict items hold their own sync, history and update elements; reading the
					// subtree separately keeps them from being merged into this outer sync.
					ReadConflicts(reader.ReadSubtree(), sxSync.Conflicts);
				}
				else if("resolvedconflicts"==reader.LocalName  &&
					reader.NodeType==XmlNodeType.Element &&
					Constants.SXNAMESPACE==reader.NamespaceURI)
				{
					ReadConflicts(reader.ReadSubtree(), sxSync.ResolvedConflicts);
				}
			}
			return sxSync;
		}



		/// <summary>
		/// Read a conflict items
		/// </summary>
		/// <param name="reader">Where we are going to read from</param>
		/// <param name="conflictList">List that receives the conflict items</param>
        private void ReadConflicts(XmlReader reader, ConflictList conflictList)
		{
			while(reader.Read())
			{
				// item
				if("item"==reader.LocalName  &&
					reader.NodeType==XmlNodeType.Element)
				{
                    // ReadSubtree confines the nested read to this item; the outer reader then
                    // moves past the whole item.
                    RssItem rssItem=ReadRssItem(reader.ReadSubtree());
                    conflictList.Add(rssItem);
				}
			}
		}


        /// <summary>
        /// Read an SseEntity entitySerializer element including the associated sse data
        /// </summary>
        /// <param name="reader">Where we are going to read from</param>
        /// <returns>Returns an SseEntity element</returns>
        private RssItem ReadRssItem(XmlReader reader)
		{
            // An item with no entity element, such as a deleted one, has no data: "".
            RssItem rssItem = new RssItem { EntityXml = "" };

			while(reader.Read())
			{
				if("sync"==reader.LocalName && 
                    Constants.SXNAMESPACE == reader.NamespaceURI && 
                    reader.NodeType == XmlNodeType.Element) 
				{
                    rssItem.Sync=ReadSxSync(reader.ReadSubtree());
                }
				else if("title"==reader.LocalName &&
                    ""==reader.NamespaceURI && 
                    reader.NodeType==XmlNodeType.Element)
				{
                    // really don't want to do anything with this right now.
				}
				else if("description"==reader.LocalName && 
                    ""==reader.NamespaceURI &&
                    reader.NodeType==XmlNodeType.Element)
				{
                    // really don't want to do anything with this right now.
				}
                else if (entitySerializer.ElementName == reader.LocalName &&
                         entitySerializer.Namespace == reader.NamespaceURI &&
                         reader.NodeType == XmlNodeType.Element)
                {
                    // The entity is rebuilt as text by the serializer rather than copied verbatim,
                    // so round-tripping normalizes its markup.
                    rssItem.EntityXml = entitySerializer.ReadEntityXml(reader.ReadSubtree());
				}
			}
            return rssItem;
		}

		/// <summary>
		/// Read an entire rss feed from the xml file
		/// </summary>
		/// <returns>Abstraction of the rss Sse feed</returns>
		public RssFeed ReadRssFeed(XmlReader reader)
		{
			RssFeed rssFeed = new RssFeed();
			while(reader.Read())
			{
				// rss
				if("rss"==reader.LocalName && 
					""==reader.NamespaceURI  && 
					reader.NodeType==XmlNodeType.Element)
				{}
				// channel
				if("channel"==reader.LocalName && 
					""==reader.NamespaceURI  && 
					reader.NodeType==XmlNodeType.Element)
				{}
				// sharing
				if("sharing"==reader.LocalName && 
					Constants.SXNAMESPACE==reader.NamespaceURI  && 
					reader.NodeType==XmlNodeType.Element)
				{
					// until
					reader.MoveToAttribute("until");
					// All four sharing attributes are required here, and a missing one throws
					// during parsing.
					rssFeed.SxSharing.Until=W3CDateTime.Parse(reader.Value);
					// since
					reader.MoveToAttribute("since");
					rssFeed.SxSharing.Since=W3CDateTime.Parse(reader.Value);
					// window
					reader.MoveToAttribute("window");
					rssFeed.SxSharing.Window=XmlConvert.ToInt32(reader.Value);
					// version
					reader.MoveToAttribute("version");
					rssFeed.SxSharing.SseVersion=reader.Value;
				}
				// sharing - related
				if("related"==reader.LocalName && 
					Constants.SXNAMESPACE==reader.NamespaceURI  && 
					reader.NodeType==XmlNodeType.Element)
				{
					SxRelated related=new SxRelated();
					related.Link=reader.GetAttribute("link");
					related.RelatedLinkType=(SxRelatedFeedType)Enum.Parse(typeof(SxRelatedFeedType),reader.GetAttribute("type"),true);
					related.Title=reader.GetAttribute("title");
					rssFeed.SxSharing.SxRelated.Add(related);
				}
				// channel - title
				if("title"==reader.LocalName && 
					""==reader.NamespaceURI  && 
					reader.NodeType==XmlNodeType.Element)
				{
					// Item titles never reach this branch because whole items are read as
					// subtrees; only the channel title is stored.
					// ReadString stops on the end tag, so the loop's next Read skips no element.
					rssFeed.Title=reader.ReadString();
				}
				// channel - description
				if("description"==reader.LocalName && 
					""==reader.NamespaceURI  && 
					reader.NodeType==XmlNodeType.Element)
				{
					rssFeed.Description=reader.ReadString();
				}
				// channel - link
				if("link"==reader.LocalName && 
					""==reader.NamespaceURI  && 
					reader.NodeType==XmlNodeType.Element)
				{
					rssFeed.Link=reader.ReadString();
				}
				// item
				if("item"==reader.LocalName && 
					""==reader.NamespaceURI  && 
					reader.NodeType==XmlNodeType.Element)
				{
					RssItem rssItem=ReadRssItem(reader.ReadSubtree());
					rssFeed.Items.Add(rssItem);
				}
			}
			return rssFeed;
		}
	}
}
