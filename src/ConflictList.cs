/*
 * List of conflict items that can report whether any item's sync matches a given sync by version,
 * author and time.
 */
using System.Collections.Generic;

namespace SimpleSharingExtensions
{
    public class ConflictList : List<RssItem>
    {
        public bool ContainsIdentical(SxSync compareTo)
        {
            return Exists(delegate(RssItem item) { return item.Sync.IdenticalConflictTo(compareTo); });
        }
    }
}
