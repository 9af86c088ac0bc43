using System;
using System.Collections.Generic;

namespace SimpleSharingExtensions
{
    public interface ISsePubSubAdapter
    {
        void ClearAllData();

        void SaveRssItem(RssItem sseItemAsIs);

        bool ContainsSseId(string sseId);

        SxSync GetItemSync(string sseId);

        RssItem GetRssItem(string sseId);

        /// <summary>
        /// Get all the items to publish in a feed
        /// </summary>
        List<RssItem> GetCompleteRssItemList();

        /// <summary>
        /// The SSE spec says "items where dc:syncDate is greater than the DSA's last successful publication attempt
        /// and &lt;= to the current date.
        /// </summary>
        /// <param name="since">from this time until the daysWindow's past</param>
        /// <param name="until">Usually now</param>
        /// <param name="daysWindow">The range of time from which an item was recently updated.</param>
        List<RssItem> GetAllRssItemsBySyncTime(W3CDateTime since, W3CDateTime until, int daysWindow);


    }

    /// <summary>
    /// Stores entities and their sync records in separate repositories and links them through the
    /// SSE id mapper.
    /// </summary>
    public class SsePubSubAdapter<TKey, TEntity> : ISsePubSubAdapter
    {
        private IDbRepository<TEntity, TKey> entityRepository;
        private IDbRepository<SxSync, string> syncRepository;
        private ISseEntityIdMapper<TKey, TEntity> mapper;
        private ISseEntitySerializer serializer;


        public SsePubSubAdapter(IDbRepository<TEntity, TKey> entityRepository, IDbRepository<SxSync, string> syncRepository, ISseEntityIdMapper<TKey, TEntity> mapper, ISseEntitySerializer serializer)
        {
            this.entityRepository = entityRepository;
            this.syncRepository = syncRepository;
            this.mapper = mapper;
            this.serializer = serializer;
        }

        public IDbRepository<TEntity, TKey> EntityRepository
        {
            get { return entityRepository; }
            set { entityRepository = value; }
        }


        /// <summary>
        /// Only entities that have a sync record are removed; entities with no sync record are left
        /// in place.
        /// </summary>
        public void ClearAllData()
        {
            List<SxSync> syncList = syncRepository.GetAll();
            foreach (SxSync sync in syncList)
            {
                TKey key = mapper.GetEntityKeyFromSseId(sync.Id);
                entityRepository.Remove(key);
                syncRepository.Remove(sync.Id);
            }
        }

        public void SaveRssItem(RssItem rssItemAsIs)
        {
            TKey entityKey = mapper.GetEntityKeyFromSseId(rssItemAsIs.Sync.Id);
            // Checked before any change so the code can choose between Save and Add, and between
            // removing or doing nothing.
            bool previouslyExistingEntity = null != entityRepository.GetByKey(entityKey);

            //Create or update entity (Domain object)
            if (!rssItemAsIs.Sync.Deleted)
            {
                // Deleted items carry no entity XML, so deserialising happens only on this branch.
                TEntity entityToSave = (TEntity)serializer.ReadEntityFromXml(rssItemAsIs.EntityXml);

                //make sure entity id is set correctly for future mappings
                mapper.SetSseIdOnEntity(rssItemAsIs.Sync.Id, entityToSave);
                //Apply the changes
                if (previouslyExistingEntity)
                    //NOTE: you want to Save (Update), instead of merge
                    entityRepository.Save(entityToSave);
                else
                    entityRepository.Add(entityToSave);
            }
            else
            {
                //delete the item if it exists
                if (previouslyExistingEntity) entityRepository.Remove(entityKey);
            }

            //Create or update Sync data 
            if (ContainsSseId(rssItemAsIs.Sync.Id))
                syncRepository.Save(rssItemAsIs.Sync);
            else
                syncRepository.Add(rssItemAsIs.Sync);
        }

        public bool ContainsSseId(string sseId)
        {
            return null != syncRepository.GetByKey(sseId);
        }

        public SxSync GetItemSync(string sseId)
        {
            return syncRepository.GetByKey(sseId);
        }

        public RssItem GetRssItem(string sseId)
        {
            SxSync sync = syncRepository.GetByKey(sseId);
            // Entity XML is looked up even if the record is deleted, which relies on the
            // serializer accepting a missing entity.
            string entityXml = GetEntityXmlFromSseId(sseId);
            RssItem rssItem = new RssItem(sync, entityXml);
            return rssItem;
        }

        public List<RssItem> GetCompleteRssItemList()
        {
            List<RssItem> rssItemList = new List<RssItem>();
            List<SxSync> syncList = syncRepository.GetAll();
            foreach (SxSync sync in syncList)
            {
                //No need to fetch the entity data, if it was deleted
                string entityXml = "";
                if (!sync.Deleted)
                    entityXml = GetEntityXmlFromSseId(sync.Id);

                RssItem rssItem = new RssItem(sync, entityXml);
                rssItemList.Add(rssItem);
            }

            return rssItemList;
        }

        public List<RssItem> GetAllRssItemsBySyncTime(W3CDateTime since, W3CDateTime until, int daysWindow)
        {
            //Modifies days of time passed if it was too wide
            W3CDateTime daysWindowInPast = until.Subtract(TimeSpan.FromDays(daysWindow));
            // The lower bound is the later of since and until minus daysWindow. Example: until is
            // the 10th, the window is 7 days and since is the 5th, so items after the 5th count.
            if (since > daysWindowInPast) daysWindowInPast = since;

            List<RssItem> rssItemList = new List<RssItem>();
            List<SxSync> syncList = syncRepository.GetAll();
            foreach (SxSync sync in syncList)
            {
                W3CDateTime syncDateTime = sync.SxHistory.When;
                // Excludes the lower bound and includes the upper one, matching the "greater than
                // since and up to now" rule.
                if (syncDateTime > daysWindowInPast && syncDateTime <= until)
                    rssItemList.Add(GetRssItem(sync.Id));
            }
            return rssItemList;
        }


        private string GetEntityXmlFromSseId(string sseId)
        {
            TKey entityKey = mapper.GetEntityKeyFromSseId(sseId);
            TEntity entity = entityRepository.GetByKey(entityKey);
            return serializer.WriteEntityToXml(entity);
        }
    }
}
