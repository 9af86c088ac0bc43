/*
 * Bundles one copy of the example's data. Two in-memory repositories hold the contacts and their
 * SxSync records, both keyed by id. Callers add, save and remove through the SseAwareRepository,
 * which writes to both repositories. The publisher and subscribers read and write the same two
 * repositories through the SsePubSubAdapter. Publish builds a complete feed from the adapter and
 * either posts it or writes it to a file. Subscriber picks the matching loader by the same test,
 * so both sides must use the same link.
 */
using System;
using Mobile.SSE.Xml;
using SimpleSharingExtensions;
using SimpleSharingExtensions.Xml;

namespace Example
{
    /// <summary>
    /// One copy of the contact store: its contacts and sync records, wrapped for SSE, and how it
    /// publishes to and reads from a link, a feed file or an http:// address.
    /// </summary>
    public class ContactStore
    {
        public static readonly ContactSerializer Serializer = new ContactSerializer();

        public readonly MemoryRepository<Contact, string> Contacts = new MemoryRepository<Contact, string>(c => c.Id);
        public readonly MemoryRepository<SxSync, string> Syncs = new MemoryRepository<SxSync, string>(s => s.Id);
        public readonly SseAwareRepository<Contact, string> Repository;
        public readonly SsePubSubAdapter<string, Contact> Adapter;

        /// <summary>
        /// The by string goes to the AuditProvider. The tests show it as SxHistory.By on records
        /// that this copy changes.
        /// </summary>
        public ContactStore(string by)
        {
            ContactIdMapper mapper = new ContactIdMapper();
            Repository = new SseAwareRepository<Contact, string>(Contacts, Syncs, new AuditProvider(by), mapper);
            Adapter = new SsePubSubAdapter<string, Contact>(Contacts, Syncs, mapper, Serializer);
        }

        public void Publish(string link)
        {
            RssFeed feed = new SsePublisher(Adapter).CreateFeed(SxFeedType.Complete);
            if (IsHttp(link))
                new HttpFeedPublisher(Serializer) { Uri = link }.Post(feed);
            else
                new FileSseFeedWriter(Serializer) { FilePath = link }.Write(feed);
        }

        public SseSubscriber Subscriber(string link)
        {
            if (IsHttp(link))
                return new SseSubscriber(new HttpSseFeedLoader(Serializer), Adapter);
            return new SseSubscriber(new FileSseFeedLoader(Serializer), Adapter);
        }

        private static bool IsHttp(string link)
        {
            return link.StartsWith("http://", StringComparison.OrdinalIgnoreCase);
        }
    }
}
