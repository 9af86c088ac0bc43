using System;

namespace SimpleSharingExtensions {
    /// <summary>
    /// Class to represent a single update indicator
    /// </summary>
    public class SxUpdate : ICloneable {

        string by;
        /// <summary>
        /// When starts at MinValue so a fresh update still has a hashable, comparable time.
        /// </summary>
        W3CDateTime when = W3CDateTime.MinValue;
        /// <summary>
        /// Create an Empty Update
        /// </summary>
        public SxUpdate() {
        }
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="when">The timestamp indicator for the update</param>
        /// <param name="by">The who income indicator update</param>
        public SxUpdate(W3CDateTime when, string by) {
            this.when = when;
            this.by = by;
        }

        #region Accessors

        /// <summary>
        /// Read/Write property for When
        /// </summary>
        public W3CDateTime When {
            get { return when; }
            set { when = value; }
        }
        /// <summary>
        /// Read/Write property for By
        /// </summary>
        public string By {
            get { return by; }
            set { by = value; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Implementation of clone operation
        /// </summary>
        public object Clone() {
            // The same constructor is used, so a clone is equal to and hashes the same as the
            // original.
            return new SxUpdate(when, by);
        }

        #endregion
        /// <summary>
        /// Overridden equals operation
        /// </summary>
        public override bool Equals(object obj) {
            SxUpdate other = obj as SxUpdate;
            return other != null && by == other.by && when == other.when;
        }
        /// <summary>
        /// Implementation of basic hash code functionality
        /// </summary>
        public override int GetHashCode() {
            int code = by == null ? 0 : by.GetHashCode();
            // XOR with the time hash; a null by counts as zero, so an update with a null by hashes
            // as the time alone.
            code ^= when.GetHashCode();
            return code;
        }
    }
}
