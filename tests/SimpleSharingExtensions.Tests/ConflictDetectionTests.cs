/*
 * Tests ConflictDetection on pairs of items for the same id. It checks which of two items wins,
 * when two items count as diverged, and how sync data compares for equality and after cloning.
 */
using System;
using Xunit;

namespace SimpleSharingExtensions.Tests
{
    public class ConflictDetectionTests
    {
        /// <summary>
        /// Builds an item for id 1 whose latest change is (when, by), with the given earlier
        /// updates, which callers list newest first. The entity XML is empty.
        /// </summary>
        private static RssItem Item(int version, string when, string by, params SxUpdate[] updates)
        {
            SxSync sync = new SxSync("1");
            sync.Version = version;
            sync.SxHistory.When = W3CDateTime.Parse(when);
            sync.SxHistory.By = by;
            sync.SxHistory.Updates.AddRange(updates);
            return new RssItem(sync, "");
        }

        [Fact]
        public void WinnerIsChosenByVersionThenWhenThenBy()
        {
            // The checks run in order. A higher version wins even with an earlier time. At equal
            // versions the later when wins. At equal when the by value decides, and a null by
            // loses to a named one. Two items alike in version, when and a null by are equivalent.
            Assert.Equal(ConflictWinner.Second, new ConflictDetection(Item(1, "2026-12-14T12:00:00Z", "ann"), Item(2, "2026-12-14T11:00:00Z", "ann")).Result);
            Assert.Equal(ConflictWinner.First, new ConflictDetection(Item(2, "2026-12-14T12:00:00Z", "ann"), Item(2, "2026-12-14T11:00:00Z", "ann")).Result);
            Assert.Equal(ConflictWinner.First, new ConflictDetection(Item(2, "2026-12-14T11:00:00Z", "annie"), Item(2, "2026-12-14T11:00:00Z", "ann")).Result);
            Assert.Equal(ConflictWinner.Second, new ConflictDetection(Item(2, "2026-12-14T11:00:00Z", null), Item(2, "2026-12-14T11:00:00Z", "ann")).Result);
            Assert.True(new ConflictDetection(Item(2, "2026-12-14T11:00:00Z", null), Item(2, "2026-12-14T11:00:00Z", null)).AreEquivalent);

            RssItem other = Item(1, "2026-12-14T11:00:00Z", "ann");
            other.Sync.Id = "2";
            // Items for different ids can't be compared, so the constructor throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new ConflictDetection(Item(1, "2026-12-14T11:00:00Z", "ann"), other));
        }

        [Fact]
        public void AnAncestorIsNoConflictButADivergentChangeIs()
        {
            // The parent's latest change is the one called created. The child lists created among
            // its updates, so it descends from the parent. The grandchild lists both the child's
            // change and created.
            SxUpdate created = new SxUpdate(W3CDateTime.Parse("2026-12-14T10:00:00Z"), "ann");
            RssItem parent = Item(1, "2026-12-14T10:00:00Z", "ann");
            RssItem child = Item(2, "2026-12-14T11:00:00Z", "bob", created);
            RssItem grandchild = Item(3, "2026-12-14T12:00:00Z", "carl", new SxUpdate(W3CDateTime.Parse("2026-12-14T11:00:00Z"), "bob"), created);

            // Order doesn't matter: an item compared with its own ancestor, either way round, is
            // no conflict.
            Assert.False(new ConflictDetection(parent, child).IsThereConflict());
            Assert.False(new ConflictDetection(grandchild, parent).IsThereConflict());
            // A version 1 by another author is not in the child's history, so the two diverged. A
            // sibling sharing only created also conflicts. A version 3 that lacks the parent's
            // change conflicts too, so a higher version alone doesn't mean descent.
            Assert.True(new ConflictDetection(Item(1, "2026-12-14T10:00:00Z", "dave"), child).IsThereConflict());
            Assert.True(new ConflictDetection(child, Item(2, "2026-12-14T11:30:00Z", "carl", created)).IsThereConflict());
            Assert.True(new ConflictDetection(Item(3, "2026-12-14T12:00:00Z", "carl"), parent).IsThereConflict());
        }

        [Fact]
        public void SyncDataIsEqualOnlyWhenItsContentMatches()
        {
            RssItem item = Item(2, "2026-12-14T11:00:00Z", null);
            item.Sync.Deleted = true;
            item.Sync.NoConflicts = true;
            // Clone keeps NoConflicts and compares equal, so RssItem equality looks at content.
            RssItem copy = (RssItem) item.Clone();
            Assert.True(copy.Sync.NoConflicts);
            Assert.Equal(item, copy);

            RssItem plain = Item(2, "2026-12-14T11:00:00Z", null);
            // The records differ only in Deleted and NoConflicts, yet they are unequal. Histories
            // differ only in when, and are unequal too.
            Assert.NotEqual(plain.Sync, item.Sync);
            Assert.NotEqual(plain.Sync.SxHistory, Item(2, "2026-12-14T12:00:00Z", null).Sync.SxHistory);
            Assert.False(item.Equals(null));
            Assert.False(item.Sync.SxHistory.Equals(null));
            Assert.False(new SseItem(item.Sync, "Ann").Equals(null));
            // SseItems with the same name but different sync data are unequal.
            Assert.NotEqual(new SseItem(item.Sync, "Ann"), new SseItem(plain.Sync, "Ann"));
        }
    }
}
