/*
 * Carries an item's sync metadata: id, a version that starts at 1, deleted and no-conflicts flags,
 * change history, open conflicts and resolved conflicts. AddUpdate records a new change by bumping
 * the version and moving the previous author and time into the history. SetNew resets the record
 * to a fresh version 1. IdenticalConflictTo, which ConflictList calls for each item, matches only
 * version, author and time, whereas Equals compares every field.
 */
using System;
using System.Linq;

namespace SimpleSharingExtensions
{
    public class SxSync : ICloneable
    {
        private bool deleted = false;
        private string id;
        private bool noConflicts = false;
        /// <summary>
        /// A fresh sync starts at version 1. AddUpdate increments it and SetNew resets it to 1.
        /// </summary>
        private int version = 1;
        private SxHistory history = new SxHistory();
        /// <summary>
        /// Holds conflicts not yet resolved. ChooseNewestConflictResolver adds copies of them to
        /// ResolvedConflicts and then clears this list.
        /// </summary>
        private ConflictList conflicts = new ConflictList();
        private ConflictList resolvedConflicts = new ConflictList();

        public SxSync()
        {
        }

        public SxSync(string id)
        {
            this.id = id;
        }

        public SxHistory SxHistory
        {
            get { return history; }
            set { history = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }

        public bool NoConflicts
        {
            get { return noConflicts; }
            set { noConflicts = value; }
        }

        public ConflictList Conflicts
        {
            get { return conflicts; }
            set { conflicts = value; }
        }

        public ConflictList ResolvedConflicts
        {
            get { return resolvedConflicts; }
            set { resolvedConflicts = value; }
        }


        /// <summary>
        /// Deep-copies the history and open conflicts, but resolved conflicts are shared by
        /// reference with the copy.
        /// </summary>
        public object Clone()
        {
            SxSync sync = new SxSync();
            sync.deleted = deleted;
            sync.noConflicts = noConflicts;
            sync.id = id;
            sync.version = version;
            sync.history = (SxHistory) history.Clone();
            foreach (RssItem conflict in conflicts)
            {
                sync.Conflicts.Add((RssItem) conflict.Clone());
            }
            foreach (RssItem resolvedConflict in resolvedConflicts)
            {
                sync.ResolvedConflicts.Add(resolvedConflict);
            }
            return sync;
        }

        /// <summary>
        /// Equal when every field matches, conflicts compared in order.
        /// </summary>
        public override bool Equals(object obj)
        {
            SxSync other = obj as SxSync;
            return other != null && deleted == other.deleted && noConflicts == other.noConflicts && id == other.id
                   && version == other.version && Equals(history, other.history)
                   && conflicts.SequenceEqual(other.conflicts) && resolvedConflicts.SequenceEqual(other.resolvedConflicts);
        }


        public override int GetHashCode()
        {
            int hash = 0;

            hash ^= deleted.GetHashCode();
            hash ^= noConflicts.GetHashCode();
            hash ^= id == null ? hash : id.GetHashCode();
            hash ^= version.GetHashCode();
            hash ^= history == null ? hash : history.GetHashCode();
            // Conflict hashes are XORed, so their order does not change the hash even though
            // Equals compares them in order; equal syncs still hash equal.
            foreach (RssItem conflict in conflicts)
            {
                hash ^= conflict.GetHashCode();
            }
            foreach (RssItem resolvedConflict in resolvedConflicts)
            {
                hash ^= resolvedConflict.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// Example: at version 2 with By "a" and When t1, calling AddUpdate("b", t2, false) gives
        /// version 3, history By "b" and When t2, and an update (a, t1) at the front of Updates.
        /// Passing true marks the new version as a deletion; passing false clears any earlier
        /// deletion.
        /// </summary>
        public void AddUpdate(string by, W3CDateTime when, bool deleteItem)
        {
            version++;

            SxUpdate update = new SxUpdate();
            // The current By/When must be captured here before they are overwritten below;
            // reversing the order would store the new values as the previous update.
            update.By = this.SxHistory.By;
            update.When = this.SxHistory.When;
            this.SxHistory.AddUpdate(update);

            this.SxHistory.By = by;
            this.SxHistory.When = when;

            Deleted = deleteItem;
        }

        /// <summary>
        /// Unlike AddUpdate, this wipes the earlier updates and both conflict lists, leaving only
        /// id and noConflicts untouched.
        /// </summary>
        public void SetNew(string by, W3CDateTime when)
        {
            version = 1;

            this.SxHistory.By = by;
            this.SxHistory.When = when;
            this.SxHistory.Updates.Clear();

            deleted = false;
            conflicts.Clear();
            resolvedConflicts.Clear();
        }


        /// <summary>
        /// Only version, author and time are compared, so two syncs with different content, flags
        /// or conflict lists still match. ConflictList.ContainsIdentical applies this test to each
        /// of its items.
        /// </summary>
        public bool IdenticalConflictTo(SxSync compareTo)
        {
            return Version == compareTo.Version
                   && this.SxHistory.By == compareTo.SxHistory.By
                   && this.SxHistory.When == compareTo.SxHistory.When;
        }
    }
}
