namespace SimpleSharingExtensions
{
    /// <summary>
    /// Makes the conflict with the latest When the winner; on a tie the current item is kept.
    /// </summary>
    public class ChooseNewestConflictResolver : IConflictResolver
    {
        public void Process(RssItem rssItem)
        {
            // Note: as per Mobile SSE 1.1 spec, section 2.5.5,
            // the originator XML is transformed into an <sx:conflicts> element within the <sx:conflict> element.           
            // Therefore, we need to copy the sync data from the latest conflict into the original sync data. 
            // This is why there is only one item per sx:conflict element.

            W3CDateTime latestDateTime = rssItem.Sync.SxHistory.When;
            // Keeps the original sync, because rssItem.Sync may be replaced below and its
            // conflicts still need to be recorded.
            SxSync latestItemSync = rssItem.Sync;

            RssItem latestConflict = null;
            rssItem.Sync.Conflicts.ForEach(delegate(RssItem conflictItem)
                                           {
                                               if (conflictItem.Sync.SxHistory.When > latestDateTime)
                                               {
                                                   latestConflict = conflictItem;
                                                   latestDateTime = conflictItem.Sync.SxHistory.When;
                                               }
                                           });

            if (latestConflict != null)
            {
                // A winning conflict with no data, such as a deletion, has "" as its EntityXml.
                rssItem.EntityXml = (string) latestConflict.EntityXml.Clone();
                rssItem.Sync = (SxSync) latestConflict.Sync.Clone();
            }

            // Every original conflict goes into the resolved list of whichever sync won.
            latestItemSync.Conflicts.ForEach(delegate(RssItem conflictItem)
                                             {
                                                 rssItem.Sync.ResolvedConflicts.Add((RssItem) conflictItem.Clone());
                                             });

            // Clears open conflicts on the winner; the old sync object is not changed.
            rssItem.Sync.Conflicts.Clear();
        }
    }
}
