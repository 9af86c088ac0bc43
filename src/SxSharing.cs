using System;
using System.Collections.Generic;

namespace SimpleSharingExtensions {
    /// <summary>
    /// Main element in the feed to convey basic sharing information 
    /// </summary>
    public class SxSharing {
        /// <summary>
        /// The defaults span all time, so a new sharing element limits nothing by date.
        /// </summary>
        private W3CDateTime since = W3CDateTime.MinValue;
        private W3CDateTime until = W3CDateTime.MaxValue;
        /// <summary>
        /// This default matches the version SsePublisher writes.
        /// </summary>
        private string sseVersion = "0.92";
        private List<SxRelated> sxRelated;
        /// <summary>
        /// Zero is kept as a plain number; this class gives it no special meaning.
        /// </summary>
        private int window = 0;
        public SxSharing() {
            // Starts as an empty list so GetCompleteRelatedRss returns null, not throwing, when no
            // related links are given.
            sxRelated = new List<SxRelated>();
        }
        /// <summary>
        /// Collection of SxRelated links
        /// </summary>
        public List<SxRelated> SxRelated {
            get { return sxRelated; }
            set { sxRelated = value; }
        }

        /// <summary>
        /// Method to simplify the client code when asking for related items
        /// </summary>
        /// <returns>Returns the SxRelated feed that is the complete feed</returns>
        public SxRelated GetCompleteRelatedRss() {
            // The first Complete entry wins; any later ones are ignored.
            foreach (SxRelated rel in sxRelated) {
                if (rel.RelatedLinkType == SxRelatedFeedType.Complete) return rel;
            }
            return null;
        }

        /// <summary>
        /// The size of the Sync window
        /// </summary>
        public int Window {
            get { return window; }
            set { window = value; }
        }

        /// <summary>
        /// The sse version specified in the feed
        /// </summary>
        public string SseVersion {
            get { return sseVersion; }
            set { sseVersion = value; }
        }

        /// <summary>
        /// Specifies the Until portion of the feed.  Starting point of the feed.
        /// </summary>
        public W3CDateTime Until {
            get { return until; }
            set { until = value; }
        }

        /// <summary>
        /// Specifies the 'Since' portion of the feed, meaning the endpoint of the feed
        /// </summary>
        public W3CDateTime Since {
            get { return since; }
            set { since = value; }
        }
    }

    /// <summary>
    /// Object to represent the needed data for a SxRelated attribute
    /// </summary>
    public class SxRelated {
        string link;
        string title;
        SxRelatedFeedType type;
        W3CDateTime since;
        W3CDateTime until;

        /// <summary>
        /// Convenience accessor to get or set the until element on 
        /// the SxRelated element (could be moved to sxSharing)
        /// </summary>
        public W3CDateTime Until {
            get { return until; }
            set { until = value; }
        }
        /// <summary>
        /// Convenience accessor to get or set the since element on 
        /// the SxRelated element (could be moved to sxSharing)
        /// </summary>
        public W3CDateTime Since {
            get { return since; }
            set { since = value; }
        }

        /// <summary>
        /// Accessor for RelatedLinkType
        /// </summary>
        public SxRelatedFeedType RelatedLinkType {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Accessor for title
        /// </summary>
        public string Title {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Accessor for link
        /// </summary>
        public string Link {
            get { return link; }
            set { link = value; }
        }

    }
}
