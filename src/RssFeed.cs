/*
 * Holds a feed in memory between the publisher that fills it and the writers and loaders that turn
 * it into XML and back. Title, description and link are plain settable values. SxSharing and Items
 * are created with the feed and handed out by reference, so callers change them in place; they
 * can't be replaced.
 */
using System.Collections.Generic;

namespace SimpleSharingExtensions
{
    /// <summary>
    /// An RSS feed: channel title, description and link, the sx:sharing element and the items.
    /// </summary>
    public class RssFeed
    {
        private string title;
        private string description;
        private string link;
        private SxSharing sxSharing = new SxSharing();
        private List<RssItem> items = new List<RssItem>();

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Link
        {
            get { return link; }
            set { link = value; }
        }

        public SxSharing SxSharing
        {
            get { return sxSharing; }
        }

        public List<RssItem> Items
        {
            get { return items; }
        }
    }
}
