namespace SimpleSharingExtensions
{
    /// <summary>
    ///This class is a simple utility class that helps us police the 
    ///processing of conflicts during the Sse protocol
    /// </summary>
    public class ConflictPreserver
    {
        
        /// <summary>
        /// This method is used to process conflicts from winner and looser conflict collections and 
        /// to create a new collection containing all conflicts in both winner and looser all conflicts
        /// will contain runtime data.  Also conflicts that have already been resolved ie 'resolvedconflictss' 
        /// will also be removed from the conflicts collection.
        /// This method is designed to accept a winner and a looser, however irregardless of which 
        /// as passed in 'winning' conflicts will have runtime data
        /// </summary>
        /// <param name="winner">winner of the conflict detection process or as an easy rule the larger of the two</param>
        /// <param name="looser">looses of the contest or the smaller of the two if there is no real conflict</param>
        public void PreserveConflicts(SxSync winner, SxSync looser) {
            // Resolved conflicts are copied with their entity data kept.
            ProcessConflicts(winner, looser, PreserveConflictOptions.KeepResolvedConflictData);
        }

		public void ProcessConflicts(SxSync winner, SxSync looser,PreserveConflictOptions options)
		{
            // Open conflicts always keep their data, whatever the options say.
            CopyNonExistingConflicts(looser.Conflicts, winner.Conflicts,PreserveConflictOptions.KeepResolvedConflictData);
			CopyNonExistingConflicts(looser.ResolvedConflicts, winner.ResolvedConflicts,options);
			// A conflict also listed as resolved is removed; this runs after both copies so
			// resolutions from the loser count too.
			winner.Conflicts.RemoveAll(delegate(RssItem item) { return winner.ResolvedConflicts.ContainsIdentical(item.Sync); });
		}

        void CopyNonExistingConflicts(ConflictList source, ConflictList destination,PreserveConflictOptions options)
        {
			source.FindAll(
				delegate (RssItem item){ 
					return !destination.ContainsIdentical(item.Sync); 
				}).ForEach(delegate(RssItem item) {
						// Copies are cloned so later changes to the winner's lists do not reach
						// the loser's objects.
						RssItem clonedItem = (RssItem)item.Clone();
                    if(options==PreserveConflictOptions.TruncateResolvedConflictData)
                        clonedItem.ClearData();
						destination.Add(clonedItem);
				}
			);
        }
    }
}
