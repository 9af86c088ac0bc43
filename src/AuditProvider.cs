using System;

namespace SimpleSharingExtensions {
    /// <summary>
    /// Simple audit implementation that implements IAuditProvider
    /// almost trivially.  
    /// </summary>
    public class AuditProvider : IAuditProvider {
        private string by;
        /// <summary>
        /// Create an AuditProvider
        /// </summary>
        /// <param name="by">the by value of current user to store in audit</param>
        public AuditProvider(string by) {
            this.by = by;
        }

        #region IAuditProvider Members
        /// <summary>
        /// Read/Write accessor property to get the current by
        /// </summary>
        public string By {
            get {
                return by;
            }
            set {
                by = value;
            }
        }
        /// <summary>
        /// Get Current DateTime
        /// </summary>
        public W3CDateTime When {
            // A new time is taken on every read, so Remove, Save and Add each record the moment
            // they run.
            get { return W3CDateTime.Now; }
        }
        /// <summary>
        /// Get the current user By value
        /// </summary>
        public string Who {
            // Who and By return the same value; setting By changes later audit entries.
            get { return by; }
        }

        #endregion
    }
}
