/*
 * Defines the contact that the example keeps in sync, plus the two pieces SSE needs to handle it.
 * ContactSerializer turns a contact into the single element carried inside each feed item, and
 * reads that element back. ContactIdMapper tells the library that a contact's Id, its repository
 * key and its SSE id are one and the same string. ContactStore hands both to its SSE repository
 * and adapter.
 */
using System.Xml;
using SimpleSharingExtensions;
using SimpleSharingExtensions.Xml;

namespace Example
{
    /// <summary>
    /// The caller's entity: a contact with an id, which is also its SSE id, and a name.
    /// </summary>
    public class Contact
    {
        public string Id;
        public string Name;

        public Contact(string id, string name)
        {
            Id = id;
            Name = name;
        }
    }

    /// <summary>
    /// Writes a contact as &lt;c:contact id="..." name="..."/&gt; inside the feed items.
    /// </summary>
    public class ContactSerializer : EntitySerializer<Contact>
    {
        public ContactSerializer() : base("c", "http://example.org/contacts", "Contact", "A contact", "contact")
        {
        }

        public override void WriteEntity(object entity, XmlWriter writer)
        {
            Contact contact = (Contact) entity;
            writer.WriteStartElement(NamespacePrefix, ElementName, Namespace);
            writer.WriteAttributeString("id", contact.Id);
            writer.WriteAttributeString("name", contact.Name);
            writer.WriteEndElement();
        }

        public override object ReadEntityFromXml(XmlReader reader)
        {
            // Steps through the input node by node until IsElement reports the reader is on the
            // contact element. The loop also ends when Read returns false at the end of input.
            while (!IsElement(reader, ElementName) && reader.Read())
            {
            }
            return new Contact(reader.GetAttribute("id"), reader.GetAttribute("name"));
        }
    }

    public class ContactIdMapper : ISseEntityIdMapper<string, Contact>
    {
        public string GetSseIdFromEntity(Contact entity)
        {
            return entity.Id;
        }

        public string GetSseIdFromEntityKey(string entityKey)
        {
            return entityKey;
        }

        public string GetEntityKeyFromSseId(string sseId)
        {
            return sseId;
        }

        public string GetEntityKeyFromEntity(Contact entity)
        {
            return entity.Id;
        }

        public void SetSseIdOnEntity(string sseId, Contact entity)
        {
            // Because keys and SSE ids are identical, setting the SSE id also changes the key the
            // contact is stored under.
            entity.Id = sseId;
        }
    }
}
