/*
 * Tests the publishing side. It checks how SseAwareRepository records creates, updates and deletes
 * in the sync records, and which items SsePublisher puts in complete and partial feeds. It checks
 * that writing a feed to a file and loading it back keeps the channel data, the sharing data, the
 * items and the entities. It also checks the text round trip of a single SxSync.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using SimpleSharingExtensions.Xml;
using Xunit;

namespace SimpleSharingExtensions.Tests
{
    public class PublishTests
    {
        /// <summary>
        /// Sorted ids keep the assertions independent of feed order.
        /// </summary>
        private static string[] Ids(RssFeed feed)
        {
            return feed.Items.Select(item => item.Sync.Id).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void RepositoryRecordsCreateUpdateAndDeleteAndRefusesUnknownDeletes()
        {
            ContactStore store = new ContactStore("alice");
            store.Repository.Add(new Contact("1", "Ann"));
            // Add gives version 1 and sets the history's When.
            W3CDateTime created = store.Syncs.GetByKey("1").SxHistory.When;
            Assert.Equal(1, store.Syncs.GetByKey("1").Version);

            store.Repository.Save(new Contact("1", "Ann Smith"));
            SxSync sync = store.Syncs.GetByKey("1");
            // Save bumps the version to 2, moves the creation time into Updates[0] and sets a
            // later When. That comparison needs the clock to move between the two calls.
            Assert.Equal(2, sync.Version);
            Assert.True(sync.SxHistory.When > created);
            Assert.Equal(created, sync.SxHistory.Updates[0].When);
            Assert.Equal("Ann Smith", store.Contacts.GetByKey("1").Name);

            // Remove gives version 3, marks the record deleted and drops the contact itself.
            store.Repository.Remove("1");
            Assert.True(store.Syncs.GetByKey("1").Deleted);
            Assert.Equal(3, store.Syncs.GetByKey("1").Version);
            Assert.Null(store.Contacts.GetByKey("1"));

            // Removing an id that is already deleted, or one never added, throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => store.Repository.Remove("1"));
            Assert.Throws<InvalidOperationException>(() => store.Repository.Remove("9"));
        }

        [Fact]
        public void PublisherGivesCompleteFeedAndPartialFeedInsideSinceUntilAndWindow()
        {
            ContactStore store = new ContactStore("alice");
            store.Repository.Add(new Contact("1", "Ann"));
            // These times are taken between the adds, so only contact 2's change falls between
            // afterFirst and afterSecond.
            W3CDateTime afterFirst = W3CDateTime.Now;
            store.Repository.Add(new Contact("2", "Ben"));
            W3CDateTime afterSecond = W3CDateTime.Now;
            store.Repository.Add(new Contact("3", "Cid"));
            store.Repository.Remove("3");

            SsePublisher publisher = new SsePublisher(store.Adapter);
            RssFeed complete = publisher.CreateFeed(SxFeedType.Complete);
            Assert.Equal(new[] { "1", "2", "3" }, Ids(complete));
            // The deleted item carries empty entity XML.
            Assert.Equal("", complete.Items.Single(item => item.Sync.Deleted).EntityXml);
            // With no Since or Until set, a partial feed holds all three items.
            Assert.Equal(new[] { "1", "2", "3" }, Ids(publisher.CreateFeed(SxFeedType.Partial)));

            publisher.FeedSince = afterFirst;
            publisher.FeedUntil = afterSecond;
            // Since and Until bracket contact 2 alone: contact 1 changed before, and contact 3
            // after.
            Assert.Equal(new[] { "2" }, Ids(publisher.CreateFeed(SxFeedType.Partial)));
            // With FeedWindow set to 0 the partial feed comes out empty.
            publisher.FeedWindow = 0;
            Assert.Empty(publisher.CreateFeed(SxFeedType.Partial).Items);
        }

        [Fact]
        public void FileFeedComesBackWithItemsSyncDataAndEntities()
        {
            ContactStore store = new ContactStore("alice");
            store.Repository.Add(new Contact("1", "Ann"));
            store.Repository.Save(new Contact("1", "Ann Smith"));
            store.Repository.Add(new Contact("2", "Ben"));
            store.Repository.Remove("2");
            SsePublisher publisher = new SsePublisher(store.Adapter);
            // These properties become the channel title, description and link checked after
            // loading.
            publisher.FeedProperties = new RssFeedProperties { Title = "Contacts", Description = "All contacts", Link = "http://example.org/contacts" };
            RssFeed written = publisher.CreateFeed(SxFeedType.Complete);
            // The related link is added to the built feed before writing, to check that it
            // survives the file.
            written.SxSharing.SxRelated.Add(new SxRelated { Link = "others.xml", Title = "Others", RelatedLinkType = SxRelatedFeedType.Aggregated });
            string path = Path.GetTempFileName();

            new FileSseFeedWriter(ContactStore.Serializer) { FilePath = path }.Write(written);
            RssFeed read = new FileSseFeedLoader(ContactStore.Serializer).LoadRssFeedFromLink(path);

            Assert.Equal(new[] { "Contacts", "All contacts", "http://example.org/contacts" }, new[] { read.Title, read.Description, read.Link });
            Assert.Equal(written.SxSharing.Until, read.SxSharing.Until);
            Assert.Equal(written.SxSharing.Since, read.SxSharing.Since);
            Assert.Equal(written.SxSharing.Window, read.SxSharing.Window);
            SxRelated related = Assert.Single(read.SxSharing.SxRelated);
            Assert.Equal(new[] { "others.xml", "Others", "Aggregated" }, new[] { related.Link, related.Title, related.RelatedLinkType.ToString() });
            SseXmlSerializer xml = new SseXmlSerializer(ContactStore.Serializer);
            // Sync data is compared as SxSyncToString text, not as objects.
            Assert.Equal(written.Items.Select(item => xml.SxSyncToString(item.Sync)), read.Items.Select(item => xml.SxSyncToString(item.Sync)));
            Assert.Equal(written.Items.Select(item => item.EntityXml), read.Items.Select(item => item.EntityXml));
            // For a null entity the serializer gives empty strings for the item title and
            // description.
            Assert.Equal(new[] { "", "" }, new[] { ContactStore.Serializer.RssItemTitle(null), ContactStore.Serializer.RssItemDescription(null) });
        }

        [Fact]
        public void SxSyncTextRoundTripKeepsHistoryAndConflicts()
        {
            SxSync sync = new SxSync("1");
            // The .25 second checks that a fraction of a second survives the text form. SetNew
            // then AddUpdate makes version 2.
            sync.SetNew("alice", W3CDateTime.Parse("2026-12-14T10:00:00.25Z"));
            sync.AddUpdate("bob", W3CDateTime.Parse("2026-12-14T11:00:00Z"), false);
            SxSync deletion = new SxSync("1");
            deletion.SetNew("carol", W3CDateTime.Parse("2026-12-14T10:30:00Z"));
            deletion.AddUpdate("carol", W3CDateTime.Parse("2026-12-14T10:45:00Z"), true);
            // A deletion goes in as a conflict with empty entity XML, and a change with a contact
            // goes in as a resolved conflict.
            sync.Conflicts.Add(new RssItem(deletion, ""));
            SxSync change = new SxSync("1");
            change.SetNew("dave", W3CDateTime.Parse("2026-12-14T10:50:00Z"));
            sync.ResolvedConflicts.Add(new RssItem(change, ContactStore.Serializer.WriteEntityToXml(new Contact("1", "Ann"))));
            SseXmlSerializer xml = new SseXmlSerializer(ContactStore.Serializer);

            string text = xml.SxSyncToString(sync);
            SxSync back = xml.StringToSxSync(text);

            // Writing the parsed record again gives identical text.
            Assert.Equal(text, xml.SxSyncToString(back));
            Assert.Equal(2, back.Version);
            Assert.Equal(sync.SxHistory.Updates[0].When, back.SxHistory.Updates[0].When);
            Assert.True(Assert.Single(back.Conflicts).Sync.Deleted);
            Assert.Contains("Ann", Assert.Single(back.ResolvedConflicts).EntityXml);
        }
    }
}
