/*
 * Tests the subscribing side on two stores that start out sharing contact 1 through Copies. It
 * covers plain incorporation of changes and deletions, and concurrent changes kept as conflicts by
 * default. It also covers ChooseNewestConflictResolver choosing a winner, the NoConflicts flag,
 * conflicts carried through a feed, and refreshing from the complete feed that a main feed names.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using SimpleSharingExtensions.Xml;
using Xunit;

namespace SimpleSharingExtensions.Tests
{
    public class SubscribeTests
    {
        /// <summary>
        /// A subscriber on the store's adapter that resolves conflicts by newest change. It uses a
        /// file loader because Copies shares through a temporary file.
        /// </summary>
        private static SseSubscriber NewestWins(ContactStore store)
        {
            return new SseSubscriber(new FileSseFeedLoader(ContactStore.Serializer), store.Adapter, new ChooseNewestConflictResolver());
        }

        [Fact]
        public void SubscriberBringsNewChangedAndDeletedItemsIntoAnotherCopy()
        {
            Copies copies = new Copies();
            // Copies has already brought contact 1 into the second store.
            Assert.Equal("Ann", copies.Second.Contacts.GetByKey("1").Name);

            copies.First.Repository.Save(new Contact("1", "Ann Smith"));
            copies.First.Repository.Add(new Contact("2", "Ben"));
            copies.First.Repository.Remove("2");
            copies.First.Publish(copies.Path);
            copies.Second.Subscriber(copies.Path).IncorporateFeed(copies.Path);

            // The first's version 1 is an ancestor of version 2, so the rename arrives with no
            // conflict.
            Assert.Equal("Ann Smith", copies.Second.Contacts.GetByKey("1").Name);
            Assert.Equal(2, copies.Second.Syncs.GetByKey("1").Version);
            Assert.Empty(copies.Second.Syncs.GetByKey("1").Conflicts);
            // Contact 2 was added and deleted before publishing, so it arrives only as a deleted
            // record.
            Assert.Null(copies.Second.Contacts.GetByKey("2"));
            Assert.True(copies.Second.Syncs.GetByKey("2").Deleted);
        }

        [Fact]
        public void ConcurrentChangesAreKeptAsAConflictByDefault()
        {
            Copies copies = new Copies();
            copies.First.Repository.Save(new Contact("1", "Ann Smith"));
            copies.Second.Repository.Save(new Contact("1", "Ann Jones"));
            copies.Second.Publish(copies.Path);
            copies.First.Subscriber(copies.Path).IncorporateFeed(copies.Path);

            // Both records are at version 2 and the second's change was made later, so it wins.
            // The first's own edit is kept as the single conflict, with its author and XML.
            Assert.Equal("Ann Jones", copies.First.Contacts.GetByKey("1").Name);
            RssItem conflict = Assert.Single(copies.First.Syncs.GetByKey("1").Conflicts);
            Assert.Equal("alice", conflict.Sync.SxHistory.By);
            Assert.Contains("Ann Smith", conflict.EntityXml);
        }

        [Fact]
        public void NewestWinsMovesTheConflictToResolvedAndKeepsTheNewestContent()
        {
            // The second saves twice and reaches version 3. The first's one save, made last, is
            // still the content kept, so newest here means the latest change, not the highest
            // version.
            Copies copies = new Copies();
            copies.Second.Repository.Save(new Contact("1", "Ann Jones"));
            copies.Second.Repository.Save(new Contact("1", "Ann Jones-Brown"));
            copies.First.Repository.Save(new Contact("1", "Ann Smith"));
            copies.Second.Publish(copies.Path);
            NewestWins(copies.First).IncorporateFeed(copies.Path);

            Assert.Equal("Ann Smith", copies.First.Contacts.GetByKey("1").Name);
            SxSync sync = copies.First.Syncs.GetByKey("1");
            Assert.Empty(sync.Conflicts);
            // The conflict list ends empty, and the one resolved entry names the first store's
            // author.
            Assert.Equal("alice", Assert.Single(sync.ResolvedConflicts).Sync.SxHistory.By);
        }

        [Fact]
        public void IncomingItemMarkedNoConflictsReplacesTheLocalOne()
        {
            Copies copies = new Copies();
            copies.First.Repository.Save(new Contact("1", "Ann Smith"));
            copies.Second.Repository.Save(new Contact("1", "Ann Jones"));
            // With NoConflicts set on the incoming record, the first takes it outright and records
            // no conflict.
            copies.Second.Syncs.GetByKey("1").NoConflicts = true;
            copies.Second.Publish(copies.Path);
            copies.First.Subscriber(copies.Path).IncorporateFeed(copies.Path);

            Assert.Equal("Ann Jones", copies.First.Contacts.GetByKey("1").Name);
            Assert.Empty(copies.First.Syncs.GetByKey("1").Conflicts);
        }

        [Fact]
        public void ADeletedVersionKeptAsAConflictIsPublishedAndReadBack()
        {
            Copies copies = new Copies();
            // The first deletes and the second then renames, both reaching version 2. The second's
            // later rename wins, and the deletion is kept as a conflict.
            copies.First.Repository.Remove("1");
            copies.Second.Repository.Save(new Contact("1", "Ann Jones"));
            copies.First.Publish(copies.Path);
            copies.Second.Subscriber(copies.Path).IncorporateFeed(copies.Path);

            copies.Second.Publish(copies.Path);
            RssItem item = Assert.Single(new FileSseFeedLoader(ContactStore.Serializer).LoadRssFeedFromLink(copies.Path).Items);

            Assert.Contains("Ann Jones", item.EntityXml);
            RssItem conflict = Assert.Single(item.Sync.Conflicts);
            Assert.True(conflict.Sync.Deleted);
            // The deleted conflict comes back from the file with empty entity XML.
            Assert.Equal("", conflict.EntityXml);
        }

        [Fact]
        public void NewestWinsAppliesADeletionNewerThanTheLocalChange()
        {
            Copies copies = new Copies();
            copies.Second.Repository.Save(new Contact("1", "Ann Jones"));
            copies.Second.Repository.Save(new Contact("1", "Ann Jones-Brown"));
            // This deletion is at version 2 against the second's version 3. It was made last, so
            // newest-wins applies it and the contact disappears.
            copies.First.Repository.Remove("1");
            copies.First.Publish(copies.Path);
            NewestWins(copies.Second).IncorporateFeed(copies.Path);

            Assert.Null(copies.Second.Contacts.GetByKey("1"));
            Assert.True(copies.Second.Syncs.GetByKey("1").Deleted);
        }

        [Fact]
        public void RefreshReplacesStaleDataWithTheCompleteFeedThatTheMainFeedNames()
        {
            Copies copies = new Copies();
            copies.First.Repository.Add(new Contact("2", "Ben"));
            // Contact 9 exists only in the second store, to show the refresh discards data that no
            // feed carries.
            copies.Second.Repository.Add(new Contact("9", "Stale"));
            string complete = Path.GetTempFileName();
            copies.First.Publish(complete);
            RssFeed main = new SsePublisher(copies.First.Adapter).CreateFeed(SxFeedType.Partial);
            // The main feed at copies.Path is partial and names the complete feed through a
            // Complete related link.
            main.SxSharing.SxRelated.Add(new SxRelated { Link = complete, Title = "All", RelatedLinkType = SxRelatedFeedType.Complete });
            new FileSseFeedWriter(ContactStore.Serializer) { FilePath = copies.Path }.Write(main);

            copies.Second.Subscriber(copies.Path).RefreshAllDataFromCompleteFeed(copies.Path);

            // After the refresh the second holds exactly contacts 1 and 2, and 9 is gone.
            Assert.Equal(new[] { "1", "2" }, copies.Second.Syncs.GetAll().Select(sync => sync.Id).OrderBy(id => id));
            Assert.Equal(new[] { "Ann", "Ben" }, copies.Second.Contacts.GetAll().Select(contact => contact.Name).OrderBy(name => name));
        }

        [Fact]
        public void RefreshWithoutACompleteLinkThrowsAndKeepsTheStore()
        {
            Copies copies = new Copies();
            copies.Second.Repository.Save(new Contact("1", "Ann Jones"));

            // The feed at copies.Path has no Complete related link, so the refresh throws. The
            // second's local version 2 edit stays as it was.
            Assert.Throws<InvalidOperationException>(() => copies.Second.Subscriber(copies.Path).RefreshAllDataFromCompleteFeed(copies.Path));
            Assert.Equal("Ann Jones", Assert.Single(copies.Second.Contacts.GetAll()).Name);
            Assert.Equal(2, copies.Second.Syncs.GetByKey("1").Version);
        }
    }
}
