using System.IO;
using System.Xml;

namespace SimpleSharingExtensions.Xml {
    /// <summary>
    /// Base class for serializers of domain entity type to xml text for inclusion in the rss item that 
    /// Sse protocol creates.
    /// </summary>
    /// <typeparam name="TEntity">The domain entity type being serialized</typeparam>
    public abstract class EntitySerializer<TEntity> : ISseEntitySerializer {
        private string namespacePrefix;
        private string namespaceName;
        private string defaultRssItemTitle;
        private string defaultRssItemDescription;
        private string elementName;

        /// <summary>
        /// Write an entity to an xml writer.  
        /// </summary>
        /// <param name="entity">The Entity to write to Xml</param>
        /// <param name="writer">The Writer that will be used can assume that prefix already exists and is mapped to 
        /// the correct namespace</param>
        public abstract void WriteEntity(object entity, XmlWriter writer);
        /// <summary>
        /// Method to read an Entity from it's raw Xml representation
        /// </summary>
        public abstract object ReadEntityFromXml(XmlReader reader);

        /// <summary>
        /// Create an instance of an EntitySerializer
        /// </summary>
        /// <param name="namespacePrefix">Prefix string that the text being written out should have</param>
        /// <param name="namespaceName">The namespace to be used for the element being written out for the domain entity</param>
        /// <param name="defaultRssItemTitle">The title to be used on all rssitems created using this entity serializer</param>
        /// <param name="defaultRssItemDescription">The description to use for all item created using this entity serializer</param>
        /// <param name="elementName">Element name to use when writing out object represents domain element</param>
        public EntitySerializer(string namespacePrefix, string namespaceName, string defaultRssItemTitle, string defaultRssItemDescription, string elementName) {
            this.namespacePrefix = namespacePrefix;
            this.namespaceName = namespaceName;
            this.defaultRssItemTitle = defaultRssItemTitle;
            this.defaultRssItemDescription = defaultRssItemDescription;
            this.elementName = elementName;
        }

        /// <summary>
        /// Read only property to get the name space prefix
        /// </summary>
        public string NamespacePrefix {
            get { return namespacePrefix; }
        }
        /// <summary>
        /// Read only property to get the location of the namespace of the domain entity being serialized 
        /// </summary>
        public string Namespace {
            get { return namespaceName; }
        }

        /// <summary>
        /// Implementation of the ISseEntitySerializer interface method
        /// </summary>
        public string RssItemDescription(string entityXml) {
            // An item with no data, null or empty, gives empty text; deleted items and those
            // cleared by ClearData included.
            if (string.IsNullOrEmpty(entityXml)) return "";
            // The entity is parsed just to build a title or description; the defaults ignore it,
            // yet a parse error still throws.
            TEntity entity = (TEntity)ReadEntityFromXml(entityXml);
            return GetRssItemDescription(entity);
        }
        /// <summary>
        /// This method can be overridden to extract a special description
        /// out of the entity to replace desription right now, by default it returns 
        /// what was passed up when the constructor got invoked
        /// </summary>
        protected virtual string GetRssItemDescription(TEntity entity) {
            return defaultRssItemDescription;
        }

        /// <summary>
        /// read only accessor for the element name
        /// </summary>
        public string ElementName {
            get { return elementName; }
        }

        /// <summary>
        /// Implementation of ISseEntitySerializer method to extract out a 
        /// title element
        /// </summary>
        public string RssItemTitle(string entityXml) {
            if (string.IsNullOrEmpty(entityXml)) return "";
            TEntity entity = (TEntity)ReadEntityFromXml(entityXml);
            return GetRssItemTitle(entity);
        }
        /// <summary>
        /// Separate to allow special subclasses to override and derive actual 
        /// values from Entity objects, by default simply returns what was passed into 
        /// the entity serializer constructor
        /// </summary>
        protected virtual string GetRssItemTitle(TEntity entity) {
            return defaultRssItemTitle;
        }

        /// <summary>
        /// Implementation of the ISseEntitySerialiazer interface method to write out an 
        /// existing xml represetation of an entity out using type specific specialties
        /// </summary>
        public void WriteEntityXml(string entityXml, XmlWriter writer) {
            // The entity is read back and written again so its output uses the prefix declared on
            // the feed root.
            TEntity entity = (TEntity)ReadEntityFromXml(entityXml);
            WriteEntity(entity, writer);
        }

        #region ISseEntitySerializer Members

        /// <summary>
        /// Implementation of ISseEntitySerializer interface method to extract 
        /// an xml based representation of a domain entity from an XmlReader
        /// using type specific knowledge
        /// </summary>
        public string ReadEntityXml(XmlReader xmlReader) {
            // The entity is rebuilt and stored as fresh text, tying the stored form to this
            // serializer's output.
            return WriteEntityToXml((TEntity)ReadEntityFromXml(xmlReader));
        }

        /// <summary>
        /// Implementation of ISseEntitySerializer interface method to write a domain 
        /// entity to an xml representation exists for sse use
        /// </summary>
        /// <param name="entity">An instance of a domain type to write out</param>
        /// <returns>An xml represnetation of the domain type specified</returns>
        public string WriteEntityToXml(object entity) {
            // write it out, pick up our section and spit it back out to client
            if (null == entity) return "";
            StringWriter stringWriter = new StringWriter();
            using (XmlTextWriter textWriter = new XmlTextWriter(stringWriter)) {
                // The wrapper element carries the namespace declaration so WriteEntity can use the
                // prefix, and the wrapper is kept in the returned text.
                textWriter.WriteStartElement("PLACEHOLDER");
                // The prefix is mapped on the wrapper, as WriteEntity expects.
                textWriter.WriteAttributeString("xmlns", NamespacePrefix, null, Namespace);
                WriteEntity(entity, textWriter);
                textWriter.WriteEndElement();
                textWriter.Flush();
            }
            return stringWriter.ToString();
        }

        /// <summary>
        /// Implementation of ISseEntitySerializer interface to read an
        /// entity from its xml representation
        /// </summary>
        /// <param name="entityXml">Xml represnetation of domain entity</param>
        /// <returns>An instance of domain entity type</returns>
        public object ReadEntityFromXml(string entityXml) {
            StringReader sr = new StringReader(entityXml);
            TEntity entity;
            using (XmlTextReader reader = new XmlTextReader(sr)) {
                // External resources in entity text are not resolved.
                reader.XmlResolver = null;
                entity = (TEntity)ReadEntityFromXml(reader);
            }
            return entity;
        }

        /// <summary>
        /// Simple helper method to check if the node we are currently on 
        /// represents one of the elements we should read.  More or less 
        /// just reduces the amount of code that we have to type
        /// </summary>
        /// <param name="reader">The reader to use to check if this is the element we are looking for</param>
        /// <param name="elementName">The local element name to look for</param>
        protected bool IsElement(XmlReader reader, string elementName) {
            // Namespace is part of the match, so same-named elements from other namespaces are
            // skipped.
            return elementName == reader.LocalName && reader.NodeType == XmlNodeType.Element && Namespace == reader.NamespaceURI;
        }

        #endregion
    }
}
