/*
 * Pairs an arbitrary entity object with its SxSync metadata. Clone deep-copies the sync and copies
 * the entity as well when the entity implements ICloneable; otherwise the copy shares the same
 * entity. Equals compares both parts. CreateRssItem produces an RssItem with empty entity XML and
 * a cloned sync.
 */
using System;

namespace SimpleSharingExtensions
{
    public class SseItem : ICloneable, ISync
    {
        private object entity;
        private SxSync sxSync;

        public object Entity
        {
            get { return entity; }
            set { entity = value; }
        }

        public SseItem(SxSync sxSync, object entity)
        {
            this.sxSync = sxSync;
            this.entity = entity;
        }

        public SseItem()
        {
            sxSync = new SxSync();
        }

        public SxSync Sync
        {
            get { return sxSync; }
            set { sxSync = value; }
        }

        public bool IsDeleted
        {
            get { return sxSync.Deleted; }
        }

        /// <summary>
        /// Drops only the entity and keeps the sync, so IsDeleted and the metadata can still be
        /// read afterwards.
        /// </summary>
        internal void ClearData()
        {
            entity = null;
        }

        public object Clone()
        {
            SseItem item = new SseItem();
            if (entity is ICloneable)
                item.Entity = ((ICloneable)entity).Clone();
            else
                item.entity = entity;
            item.sxSync = (SxSync) sxSync.Clone();
            return item;
        }

        public override bool Equals(object obj)
        {
            SseItem other = obj as SseItem;
            return other != null && Equals(entity, other.entity) && Equals(sxSync, other.sxSync);
        }

        public override int GetHashCode()
        {
            // A null entity contributes 0. XORing in the sync hash keeps the hash consistent with
            // Equals, which compares entity and sync together.
            int hash = entity == null ? 0 : entity.GetHashCode();
            hash ^= sxSync.GetHashCode();
            return hash;
        }

        internal RssItem CreateRssItem()
        {
            return new RssItem
                       {
                           EntityXml = "",
                           Sync = (SxSync) Sync.Clone()
                       };
        }
    }
}
