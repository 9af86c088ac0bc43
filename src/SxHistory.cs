/*
 * Holds the author and time of an item's latest change plus a list of earlier updates, kept newest
 * first because AddUpdate inserts at index 0. Clone deep-copies each update. Equals requires the
 * same author, the same time and the same updates in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimpleSharingExtensions
{
    public class SxHistory : ICloneable
    {
        private string by;
        private List<SxUpdate> updates = new List<SxUpdate>();
        private W3CDateTime when;

        public W3CDateTime When
        {
            get { return when; }
            set { when = value; }
        }

        public string By
        {
            get { return by; }
            set { by = value; }
        }

        public List<SxUpdate> Updates
        {
            get { return updates; }
            set { updates = value; }
        }

        public void AddUpdate(SxUpdate update)
        {
            // Inserting at the front keeps the list newest first. SxSync.AddUpdate pushes the
            // previous By/When here before it overwrites them.
            updates.Insert(0, update);
        }

        public object Clone()
        {
            SxHistory history = new SxHistory();
            history.By = by;
            history.When = when;
            foreach (SxUpdate update in updates)
            {
                history.Updates.Add((SxUpdate) update.Clone());
            }

            return history;
        }

        public override bool Equals(object obj)
        {
            SxHistory other = obj as SxHistory;
            return other != null && by == other.by && when == other.when && updates.SequenceEqual(other.updates);
        }

        public override int GetHashCode()
        {
            int hash = by == null ? 0 : by.GetHashCode();
            hash ^= when.GetHashCode();
            // XOR ignores order, so histories whose updates differ only in order hash alike even
            // though Equals tells them apart; equal histories still always hash equal.
            foreach (SxUpdate update in updates)
            {
                hash ^= update.GetHashCode();
            }
            return hash;
        }
    }
}
