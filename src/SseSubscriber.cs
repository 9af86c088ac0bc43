using System;

namespace SimpleSharingExtensions
{	
	/// <summary>
	/// Summary description for SseSubscriber.
	/// </summary>
	public class SseSubscriber
	{
        /// <summary>
        /// Reference to a object that implements the IRssFeedLoader interface
        /// that will be used to load our feed
        /// </summary>
        IRssFeedLoader rssFeedLoader;
        ISsePubSubAdapter repository;
        IConflictResolver conflictResolver;

        /// <summary>
        /// Create an instance with the default do nothing resolver.
        /// Essentially if there is a conflict that is discovered this 
        /// behavior will just report it in the repository without attempting 
        /// to resolve it
        /// </summary>
        /// <param name="rssFeedLoader">Abstraction that is used to load incoming RSS feeds</param>
        /// <param name="repository">Place to store information on incoming feeds that have been processed</param>
		public SseSubscriber(IRssFeedLoader rssFeedLoader, ISsePubSubAdapter repository) : this(rssFeedLoader, repository, new DoNothingConflictResolver()) { }

        /// <summary>
        /// Create an instance with the Conflict Resolver passed into the method
        /// </summary>
        public SseSubscriber(IRssFeedLoader rssFeedLoader, ISsePubSubAdapter repository,IConflictResolver resolver)
        {
            this.rssFeedLoader = rssFeedLoader;
            this.repository = repository;
            this.conflictResolver = resolver;
		}
        /// <summary>
        /// Use this method to replace all data with a complete feed.  Irregardless of what 
        /// is specified in the complete feed link, it will clear all existing data out of the repository
        /// before pulling in content 
        /// </summary>
        /// <param name="remoteFeedLink">Link to the remote feed naming the complete feed</param>
          public void RefreshAllDataFromCompleteFeed(String remoteFeedLink) {
            RssFeed remoteFeed = rssFeedLoader.LoadRssFeedFromLink(remoteFeedLink);
            // Only the first related entry of type Complete is used, and the main feed's own items
            // are ignored.
            SxRelated related=remoteFeed.SxSharing.GetCompleteRelatedRss();
            if(related==null) {
                throw new InvalidOperationException("There is no Complete sx:related feed specified in the main feed");
            }
            String completeFeedLink=related.Link;
            // The complete feed is loaded before anything is cleared, so a failed load leaves the
            // existing data in place.
            RssFeed completeRemoteFeed = rssFeedLoader.LoadRssFeedFromLink(completeFeedLink);
            // Once cleared, a failure while incorporating leaves the repository holding only part
            // of the complete feed.
            repository.ClearAllData();
            IncorporateFeed(completeRemoteFeed);
        }

        /// <summary>
        /// Use this method to incorporate a remote feed into our database
        /// </summary>
        /// <param name="remoteFeedLink">Link to the remote feed to load</param>
        public void IncorporateFeed(String remoteFeedLink)
        {
            RssFeed remoteFeed = rssFeedLoader.LoadRssFeedFromLink(remoteFeedLink);
            IncorporateFeed(remoteFeed);
        }
        /// <summary>
        /// internal method to incoporate a remote feed object
        /// </summary>
        private void IncorporateFeed(RssFeed remoteFeed) {
            foreach (RssItem item in remoteFeed.Items)
            {
                IncorporateRssItem(item);
            }
        }
        /// <summary>
		/// In this method we take all of our data and incorporate it into our storage
		/// if it's not there
		/// </summary>
        public void IncorporateRssItem(RssItem incomingRssItem)
		{
            String sseId = incomingRssItem.Sync.Id;
            // An unseen id is stored as it arrives, with no conflict check.
            if (!repository.ContainsSseId(sseId))
            {
                repository.SaveRssItem(incomingRssItem);
                return;
			}
            // they are available locally.  We might need to resolve some conflicts			
            RssItem localRssItem=repository.GetRssItem(sseId);
            ConflictDetection conflictDetection = new ConflictDetection(localRssItem, incomingRssItem);
            // Equivalent means no winner could be picked: same version, same when and both by
            // values null.
            if(conflictDetection.AreEquivalent)
                return;         // nothing to do here
            // Only the incoming item's flag is checked; with noconflicts set, the newer copy
            // replaces the local one and both conflict lists are left untouched.
            if(incomingRssItem.Sync.NoConflicts)
            {
                repository.SaveRssItem(conflictDetection.Winner);
                return;         // just save away item without checking for conflicts
            }
            //
            // preserve all conflicts and resolved conflicts for larger of the two Sync
            // objects.
            // See section 3.6 in SSE Spec
            //
            ConflictPreserver preserver = new ConflictPreserver();
            // This runs for every non-equivalent pair, so conflict lists are merged into the
            // winner even when no new conflict is found.
            preserver.PreserveConflicts(conflictDetection.Winner.Sync, conflictDetection.Looser.Sync);
            if(conflictDetection.IsThereConflict())
            {
                // save away conflicted item in conflicts collection and clear 
                // resolved conflicts

                // clear local id's as both are not relevant
                if(!conflictDetection.Winner.Sync.Conflicts.ContainsIdentical(conflictDetection.Looser.Sync))
                {
                    // The loser's own lists are emptied before cloning, so the stored conflict
                    // copy does not nest further conflicts.
                    conflictDetection.Looser.Sync.Conflicts.Clear();
                    conflictDetection.Looser.Sync.ResolvedConflicts.Clear();
                    conflictDetection.Winner.Sync.Conflicts.Add((RssItem)conflictDetection.Looser.Clone());                
                }
                // let's do what we can to resolve the conflict
                if(conflictResolver==null)
                    throw new InvalidOperationException(
                        String.Format("A conflict has been detected for item {0} but no conflict resolver has been provided",sseId));
                // The resolver may change the winner in place before it is saved; the default
                // resolver changes nothing.
                conflictResolver.Process(conflictDetection.Winner);
            }
            // save our winner and the preserved conflicted items into storage replacing 
            // our current contents 
            repository.SaveRssItem(conflictDetection.Winner);
		}

        /// <summary>
        /// Read only property to allow client to access the conflict resolver for this
        /// SseSubscriber
        /// </summary>
        public IConflictResolver ConflictResolver
        {
            get { return conflictResolver; }
		}
	}
}
