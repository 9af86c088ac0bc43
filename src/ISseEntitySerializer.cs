/*
 * Converts domain entities to and from XML strings and XmlWriter/XmlReader streams. It names the
 * element and namespace that the entity XML uses, and derives a feed item's title and description
 * from entity XML. SsePubSubAdapter reads entities with ReadEntityFromXml(string) and writes them
 * with WriteEntityToXml.
 */
using System.Xml;

namespace SimpleSharingExtensions
{
    public interface ISseEntitySerializer
    {
        string NamespacePrefix { get; }
        string Namespace { get; }
        string ElementName { get; }

        string RssItemTitle(string entityXml);

        string RssItemDescription(string entityXml);
        
        void WriteEntityXml(string entityXml, XmlWriter writer);
        void WriteEntity(object entity, XmlWriter writer);
        string WriteEntityToXml(object entity);

        object ReadEntityFromXml(XmlReader reader);
        object ReadEntityFromXml(string entityXml);
        string ReadEntityXml(XmlReader xmlReader);
    }
}
