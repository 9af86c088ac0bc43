using System;

namespace SimpleSharingExtensions {
    /// <summary>
    /// The SseRepositoryObserver allows clients to inform the observer of repository changes made via the repository.
    /// This allows for a non intrusive 'corporate laziness' to be adhered to regarding Sse compliance for the repository.  
    /// The repository is then able to maintain it's own local sync safety
    /// </summary>
    /// <typeparam name="TKey">The key for the entity we want to sync</typeparam>
    /// <typeparam name="TEntity">The entity we want to sync</typeparam>
    public class SseRepositoryObserver<TKey, TEntity> {
        IDbRepository<SxSync, String> syncRepository;
        ISseEntityIdMapper<TKey, TEntity> mapper;

        /// <summary>
        /// Create an instance of the repository observe
        /// </summary>
        /// <param name="syncRepository">Location where we wish to store our Sync data</param>
        /// <param name="mapper">Object that maps between domain entity type and string sse id</param>
        public SseRepositoryObserver(IDbRepository<SxSync, String> syncRepository, ISseEntityIdMapper<TKey, TEntity> mapper) {
            this.syncRepository = syncRepository;
            this.mapper = mapper;
        }
        /// <summary>
        /// Inform the observer about an entity creation event
        /// </summary>
        /// <param name="key">Key of domain entity involved in the creation event</param>
        /// <param name="by">The string representing the user details regarding this operation</param>
        /// <param name="when">The time when the event happened</param>
        public void EntityWasCreated(TKey key, String by, W3CDateTime when) {
            // Create always adds a new record; calling it twice for one key depends on the sync
            // repository rejecting duplicates.
            String sseId = mapper.GetSseIdFromEntityKey(key);
            SxSync sync = new SxSync(sseId);
            sync.SetNew(by, when);
            syncRepository.Add(sync);
        }

        /// <summary>
        /// Called to let the repository know that an entity has been updated (NOTE:  This method should be
        /// called when an entity gets updated AFTER the creation event was recorded.  To ensure the SSE properties
        /// are formed correct
        /// </summary>
        /// <param name="key">The key of the entity that was updated</param>
        /// <param name="by">Identifier for the 'by' element for the updated event</param>
        /// <param name="when">The time when the event has happened</param>
        public void EntityWasUpdated(TKey key, String by, W3CDateTime when) {
            String sseId = mapper.GetSseIdFromEntityKey(key);
            SxSync sync = syncRepository.GetByKey(sseId);

            // A missing record is created here, so an update with no prior create still gets a
            // history.
            if (sync != null) {
                // The false flag records a normal update; delete passes true.
                sync.AddUpdate(by, when, false);
            }
            else {
                // I'm gonna assume that they forgot to mark this entity as sse aware
                // In any case, rather than report an error let's do the smart thing
                // and mark it up for them
                sync = new SxSync(sseId);
                sync.SetNew(by, when);
            }
            syncRepository.Save(sync);
        } 

        /// <summary>
        /// This method is called to inform our syncRepository that a record has been deleted.  
        /// The sync element is kept and gets an update marking it as deleted.
        /// </summary>
        /// <param name="key">The Key to the domain entity type </param>
        /// <param name="by">The Who value representing this event of deletion</param>
        /// <param name="when">When the deletion occured </param>
        public void EntityWasDeleted(TKey key, String by, W3CDateTime when) {
            String sseId = mapper.GetSseIdFromEntityKey(key);
            SxSync sync = syncRepository.GetByKey(sseId);
            // Delete needs an existing, undeleted record, and double deletes are refused.
            if (sync == null) throw new InvalidOperationException(
                    String.Format("Trying to mark SSE item with id {0} as deleted but it doesn't exist ", sseId));
            if (sync.Deleted) throw new InvalidOperationException
                       (String.Format("Item with SSE id {0} has already been marked as deleted.", sseId));
            sync.AddUpdate(by, when, true);
            syncRepository.Save(sync);
        }
    }
}
