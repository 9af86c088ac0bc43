using System;
using System.Collections.Generic;

namespace SimpleSharingExtensions
{
    /// <summary>
    /// Class to wrap an entity repository providing us with a simple 
    /// framework for implementing repositories for SSE aware entities.
    /// </summary>
    /// <typeparam name="TEntity">The domain entity type</typeparam>
    /// <typeparam name="TKey">The key type of the domain entity</typeparam>
    public class SseAwareRepository<TEntity, TKey> : IDbRepository<TEntity, TKey>
    {
        /// <summary>
        /// Only the entity store can be replaced after construction; the audit source, mapper and
        /// observer are fixed here.
        /// </summary>
        IDbRepository<TEntity, TKey> entityRepository;
        IAuditProvider audit;
        ISseEntityIdMapper<TKey, TEntity> mapper;
        SseRepositoryObserver<TKey, TEntity> observer;
        /// <summary>
        /// Create an instance of this class 
        /// </summary>
        /// <param name="entityRepository">The repository of the entity being wrapped</param>
        /// <param name="syncRepository">The repository for Sync data</param>
        /// <param name="audit">Some audit data for the current user</param>
        /// <param name="mapper">Object that can map domain entity type to sse id</param>
        public SseAwareRepository(IDbRepository<TEntity, TKey> entityRepository,
            IDbRepository<SxSync, String> syncRepository,
                IAuditProvider audit, ISseEntityIdMapper<TKey, TEntity> mapper)
        {
            this.entityRepository = entityRepository;
            this.audit = audit;
            this.mapper = mapper;
            // The observer keeps its own reference to the sync repository and mapper, so replacing
            // EntityRepository later leaves sync tracking unchanged.
            observer = 
                new SseRepositoryObserver<TKey, TEntity>(syncRepository,mapper);
        }

        #region IDbRepository<TEntity,TKey> Members

        /// <summary>
        /// The IDbRepository being wrapped for this SSE aware repository
        /// </summary>
        public IDbRepository<TEntity, TKey> EntityRepository
        {
            get { return entityRepository; }
            set { entityRepository = value; }
        }


        /// <summary>
        /// Pass deletion of item on to entity repository and
        /// also notify SSE observer as to what happened
        /// </summary>
        /// <param name="key">The key of the item to delete</param>
        public void Remove(TKey key)
        {
            // The observer runs before the wrapped repository, so its InvalidOperationException
            // for an unknown or already deleted id stops the entity from being removed.
            observer.EntityWasDeleted(key, audit.Who, audit.When);
            entityRepository.Remove(key);
        }

        /// <summary>
        /// Pass Save activity on to the entity repository 
        /// and also notify the SSE observer as to what happened
        /// </summary>
        /// <param name="entity">The domain entity to be saved</param>
        public void Save(TEntity entity)
        {
            // The sync record is updated first; if the entity save then throws, the sync history
            // already shows an update that did not reach the entity store.
            observer.EntityWasUpdated(mapper.GetEntityKeyFromEntity(entity), audit.Who, audit.When);
            entityRepository.Save(entity);
        }
        /// <summary>
        /// Pass Add operation on entity repository and
        /// also notify SSE Observer as to what happened
        /// </summary>
        /// <param name="entity">The domain entity to add</param>
        public void Add(TEntity entity)
        {
            // The key comes from the entity before it is stored, so the mapper must be able to
            // give a key for an entity that has not been added yet.
            observer.EntityWasCreated(mapper.GetEntityKeyFromEntity(entity), audit.Who, audit.When);
            entityRepository.Add(entity);
        }
        
        /// <summary>
        /// Get pass get all request on to entity repository
        /// </summary>
        public List<TEntity> GetAll()
        {
            return entityRepository.GetAll();
        }
        /// <summary>
        /// Pass get by key request on to entity repository
        /// </summary>
        public TEntity GetByKey(TKey key)
        {
            return entityRepository.GetByKey(key);
        }

        #endregion
    }
}
