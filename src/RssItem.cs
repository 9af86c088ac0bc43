using System;

namespace SimpleSharingExtensions {
    /// <summary>
    /// Container class to hold an SSE representation
    /// </summary>
    public class RssItem : ICloneable, ISync {
        string entityXml;
        SxSync sync = new SxSync();

        /// <summary>
        /// Create an RssItem from an SxSync element and 
        /// the Xml representation of an entity 
        /// </summary>
        public RssItem(SxSync sync, string entityXml) {
            this.sync = sync;
            this.entityXml = entityXml;
        }
        /// <summary>
        /// Create an empty RssItem
        /// </summary>
        public RssItem(){}

        /// <summary>
        /// Read/write Xml representation of entity
        /// </summary>
        public string EntityXml {
            get { return entityXml; }
            set { entityXml = value; }
        }
        /// <summary>
        /// Read/write Sync object for Sse registration
        /// </summary>
        public SxSync Sync {
            get { return sync; }
            set { sync = value; }
        }

        #region ICloneable Members
        /// <summary>
        /// Clone this instance 
        /// </summary>
        public object Clone() {
            RssItem clone = new RssItem();
            clone.EntityXml = EntityXml;
            // The sync is cloned while the entity string is shared; strings are immutable, so the
            // copies stay independent.
            clone.Sync = (SxSync)Sync.Clone();
            return clone;
        }
        #endregion
        /// <summary>
        /// Override of equals function
        /// </summary>
        public override bool Equals(object obj) {
            RssItem other = obj as RssItem;
            return other != null && entityXml == other.entityXml && Equals(sync, other.sync);
        }
        /// <summary>
        /// GetHashCode Override
        /// </summary>
        public override int GetHashCode() {
            // A null entity and an empty one hash the same, so they differ only through the sync
            // hash.
            int code = entityXml == null ? 0 : entityXml.GetHashCode();
            code ^= sync.GetHashCode();
            return code;
        }
 
        /// <summary>
        /// Used to clear out the data for the item without clearing out the 
        /// sync object.  As an example used by the ConflictPreserver class to 
        /// set conflict data to a lighter weight version without removing what 
        /// ids were already applied to this 
        /// </summary>
        internal void ClearData() {
            // Set to an empty string, not null, which makes the title and description helpers
            // return empty text without parsing.
            entityXml="";
        }
    }
}
